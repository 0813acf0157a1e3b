using GameEngine.Racer.Constants;
using System.Security.Policy;

namespace GameEngine.Racer.Events {
    /// <summary>
    /// Returning true marks the update as consumed so later handlers do not process it.
    /// </summary>
    interface IValueUpdateHandler {
        /// <summary>
        /// Handles the given value update event.
        /// </summary>
        /// <param name="valueUpdate">The ValueUpdateEvent object containing the current and new value</param>
        /// <returns>True, if the had event has been consumed</returns>
        bool HandleEvent(ValueUpdateEvent valueUpdate);
    }
}
