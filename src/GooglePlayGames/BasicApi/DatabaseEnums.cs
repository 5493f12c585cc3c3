namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        /// <summary>
        /// Values start at 1, so a default LeaderboardStart of 0 matches no member and must be set
        /// explicitly.
        /// </summary>
        TopScores = 1, PlayerCentered = 2
    };

    /// <summary>  Describes possible leaderboard timespans. </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary> Daily timespan. </summary>
        Daily = 1,
        /// <summary> Weekly timespan. </summary>
        Weekly = 2,
        /// <summary> All-time timespan. </summary>
        AllTime = 3
    };

    public enum LeaderboardCollection
    {
        /// <summary>
        /// Like LeaderboardStart, 0 is not a valid collection.
        /// </summary>
        Public = 1, Social = 2
    };

    /// <summary>  Enumeration of data sources. </summary>
    public enum DataSource
    {
        /// <summary>  Read from cache or if not cached, fetch from the network. </summary>
        ReadCacheOrNetwork = 0,
        /// <summary>  Discard any cache contents and fetch from the network. </summary>
        ReadNetworkOnly = 1
    };
}
