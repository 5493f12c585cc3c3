namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A delegate for when invitations are received.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
