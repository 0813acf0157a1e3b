/*
 * Defines hill directions, including none and wave, and left or right curve directions.
 */
using GameEngine.Engine.gfx;

namespace GameEngine.RoadFactory.Impl {
    enum EnumHillDirection {
        EHD_NONE,
        EHD_DOWNHILL, 
        EHD_UPHILL, 
        EHD_WAVE
    }

    enum EnumCurveDirection {
        ECD_LEFT, ECD_RIGHT
    }
}
