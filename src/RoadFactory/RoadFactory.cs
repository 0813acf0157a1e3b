namespace GameEngine.RoadFactory {
    /// <summary>
    /// Each implementation decides how the road is built; callers only ask for a finished Road.
    /// </summary>
    interface RoadFactory {
        /// <summary>
        /// Generates and returns a road, depending on implementation.
        /// </summary>
        /// <returns></returns>
        Road GetRoad();
    }
}
