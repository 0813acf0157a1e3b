namespace GameEngine.Racer.Components
{
    /// <summary>
    /// Bit flags telling InkLayer's copy constructor which kinds of children get their own copy;
    /// the flags are OR-ed together, so each member is a distinct bit.
    /// </summary>
    internal enum EInkCopyCodes
    {
        EIC_IMAGES = 1,
        EIC_UPDATABLE_IMAGES = 2,
        EIC_TEXTS = 4,
        EIC_UPDATABLE_TEXTS = 8,
        EIC_STANDING_SPECIAL = 16,
        EIC_STARS = 32,
        EIC_BUTTONS = 64,
        EIC_LAYERS = 128
    }
}
