namespace Com.Google.Android.Gms.Common.Api
{
    /**
     * Base class for a result. See :http://code.google.com/intl/nl/android/reference/com/google/android/gms/common/api/Result.html
    * This is a stubbed class for interfaceing with a java class. It's entire definition is auto generated and is not available publicly.
    */
    public interface Result
    {
        /// <summary>
        /// Every result carries its status, so callers can check success before reading data.
        /// </summary>
        Status getStatus();
    }

    /// <summary>
    /// R must be a Result, so onResult can always read getStatus.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        /**
         * Called once the Result becomes available.
         */
        void onResult(R result);

    }
}
