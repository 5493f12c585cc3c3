using UnityEngine;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The visibility of event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>The event is visible to public.</summary>
        Revealed = 2,
        /// <summary>The event is visible only to the player.</summary>
        Hidden = 1,
    }
}
