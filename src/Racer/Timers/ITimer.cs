namespace GameEngine.Racer.Timers {
    /// <summary>
    /// Update takes the frame time; ForceUpdate takes none and advances without it.
    /// </summary>
    interface ITimer {
        /// <summary>
        /// Update the timer.
        /// </summary>
        void Update(float dt);

        /// <summary>
        /// Update the timer by force, i.e. while accuracy is not an option.
        /// </summary>
        void ForceUpdate();
    }
}
