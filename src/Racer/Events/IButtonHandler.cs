using GameEngine.Racer.Constants;
using System.Security.Policy;

namespace GameEngine.Racer.Events {
    /// <summary>
    /// Implementers return true to stop further handlers from receiving the same button event.
    /// </summary>
    interface IButtonHandler {
        /// <summary>
        /// Handles the given button event.
        /// </summary>
        /// <param name="btnEvent">The ButtonEvent object containing the event queue</param>
        /// <returns>True, if the had event has been consumed</returns>
        bool HandleEvent(ButtonEvent btnEvent);
    }
}
