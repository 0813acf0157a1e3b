namespace GameEngine.Racer.Constants
{
    /// <summary>
    /// Index into ImageConstants.HUD_UNITS_SLIDER, whose entries are mph then kph.
    /// </summary>
    internal enum HudUnit
    {
        EHUU_MPH,
        EHUU_KPH
    }
}
