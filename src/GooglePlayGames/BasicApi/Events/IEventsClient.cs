namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>Interface of the client to load and update events.</summary>
    public interface IEventsClient
    {
        /// <summary>Fetches all events for the currently signed-in player.</summary>
        /// <param name="source">Source data source to query.</param>
        /// <param name="callback">Callback for the fetched events.</param>
        void FetchAllEvents(DataSource source, Action<GooglePlayGames.BasicApi.ResponseStatus, List<GooglePlayGames.BasicApi.Events.IEvent>> callback);

        /// <summary>Fetches a specific event for the currently signed-in player.</summary>
        /// <param name="source">Source data source to query.</param>
        /// <param name="eventId">Id of the event to fetch.</param>
        /// <param name="callback">Callback for the event</param>
        void FetchEvent(DataSource source, string eventId, Action<GooglePlayGames.BasicApi.ResponseStatus, GooglePlayGames.BasicApi.Events.IEvent> callback);

        /// <summary>Increments an event</summary>
        /// <param name="eventId">Event id to increment.</param>
        /// <param name="stepsToIncrement">Number of steps to increment the event.</param>
        void IncrementEvent(string eventId, System.UInt32 stepsToIncrement);
    }
}
