namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Listener for message progress events.
    /// 
    /// This interface differs slightly from the native implementation in that all of the
    /// methods are callbacks. 
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Raises the message received event.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// <param name="data">Data.</param>
        /// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Raises the remote endpoint disconnected event.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
