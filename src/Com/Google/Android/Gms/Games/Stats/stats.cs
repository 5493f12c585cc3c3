namespace Com.Google.Android.Gms.Games.Stats
{
    /**
     * The entry point for the Stats API. You can acquire an instance of this interface using Games.getStats(GoogleApiClient).
     *
    * See :http://developer.android.com/google/play-services/reference/com/google/android/gms/games/stats/Stats.html
    * This is a stubbed class for interfaceing with a java class. It's entire definition is auto generated and is not available publicly.
    */
    public interface Stats
    {
        /// <summary>
        /// forceReload true asks for fresh stats rather than cached ones. The stats arrive later
        /// through the returned PendingResult rather than directly.
        /// </summary>
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient client, bool forceReload);
    }

    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}
