namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// A delegate for when a match is received.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
