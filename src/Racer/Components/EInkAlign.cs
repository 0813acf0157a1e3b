/*
 * Text alignment options; EIG_ALG_UNDEFINED is zero, distinct from EIA_ALG_NONE.
 */
namespace GameEngine.Racer.Components
{
    internal enum EInkAlign
    {
        EIG_ALG_UNDEFINED,
        EIA_ALG_NONE,
        EIA_ALG_LEFT,
        EIA_ALG_CENTER,
        EIA_ALG_RIGHT
    }
}
