/*
 * Five button edge shapes, with plain EIBE_EDGE as the zero default.
 */
namespace GameEngine.Racer.Components
{
    internal enum EInkButtonEdge
    {
        EIBE_EDGE,
        EIBE_EDGE_ROUND1,
        EIBE_EDGE_ROUND2,
        EIBE_EDGE_ROUND3,
        EIBE_EDGE_SHORT
    }
}
