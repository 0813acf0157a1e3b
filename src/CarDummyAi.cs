namespace GameEngine
{
    /// <summary>
    /// No driver: the player's own car and opponents that have stopped after the finish. It keeps
    /// the AI type for GetAiType and never touches the car.
    /// </summary>
    class CarDummyAi : CarBasicAI
    {
        public CarDummyAi(CarAIType aiType, Car car) : base(aiType, car)
        {
        }

        public override void OnUpdate(float dt)
        {
        }
    }
}
