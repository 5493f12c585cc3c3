namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Status results for connection initialization.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// The operation is successful.
        /// </summary>
        Success = 0,
        /// <summary>
        /// The operation failed due to a Nearby API version mismatch between the client and the Nearby connection service.
        /// </summary>
        VersionUpdateRequired = 1,
        /// <summary>
        /// The operation failed due to an internal error in the Nearby connection service.
        /// </summary>
        InternalError = 2,
    }
}
