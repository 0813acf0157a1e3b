namespace GameEngine.Racer
{
    /// <summary>
    /// Something drawn with a car (avatar, beacons, curse bubble, near-miss meter). The car
    /// positions it each frame, then updates and renders it.
    /// </summary>
    abstract class CarComponent
    {
        public abstract void OnUpdate(float dt);

        public abstract void OnRender(float scale);

        public abstract void SetPosition(float x, float y);

        public abstract void SetPosition(float x, float y, float z);
    }
}
