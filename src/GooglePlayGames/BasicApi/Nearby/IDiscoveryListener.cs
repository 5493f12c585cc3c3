namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Listener for discovery progress events.
    /// 
    /// Call StartDiscovery <see cref="IConnectionRequestClient" /> to begin searching
    /// for remote endpoints and taking action when a remote client has been discovered.
    /// 
    /// This interface differs slightly from the native implementation in that all of the
    /// methods are callbacks. 
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Raises the endpoint found event. This is called when the discovery subsystem
        /// locates an endpoint that is advertising on a given service Id.
        /// </summary>
        /// <param name="discoveredEndpoint">Discovered endpoint.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Raises the endpoint lost event. This is called when a previously discovered
        /// endpoint is no longer able to communicate, most likely because it is now outside
        /// of communications range.
        /// </summary>
        /// <param name="lostEndpointId">Lost endpoint identifier.</param>
        void OnEndpointLost(string lostEndpointId);
    }
}
