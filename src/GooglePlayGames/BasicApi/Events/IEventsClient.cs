using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{

    /// <summary>
    /// Every fetch completes through a callback with a ResponseStatus, not a return value.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Asynchronously retrieves all of the events that are associated with
        /// the currently authenticated player.
        /// </summary>
        /// <param name="source">Whether to prefer data from cache or network.</param>
        /// <param name="callback">The callback to invoke when the result is ready.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Asynchronously retrieves an individual event associated with the currently
        /// authenticated player.
        /// </summary>
        /// <param name="source">Whether to prefer data from cache or network.</param>
        /// <param name="eventId">The event ID.</param>
        /// <param name="callback">The callback to invoke when the result is ready.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event by the specified number of steps for the currently authenticated person.
        /// </summary>
        /// <param name="eventId">The event ID.</param>
        /// <param name="stepsToIncrement">The number of steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
