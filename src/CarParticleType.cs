/*
 * Enumerates particle kinds, with ECPT_NONE as 0, which is also the default of an unset field of
 * this type, and the others following in order.
 */
namespace GameEngine
{
    public enum CarParticleType
    {
        ECPT_NONE,
        ECPT_GRASS_LEFT,
        ECPT_GRASS_RIGHT,
        ECPT_SAND_LEFT,
        ECPT_SAND_RIGHT,
        ECPT_SOFT_CAR_PARTS,
        ECPT_HARD_CAR_PARTS,
        ECPT_WATER_LEFT,
        ECPT_WATER_RIGHT,
        ECPT_NITRO_LEFT,
        ECPT_NITRO_RIGHT,
        ECPT_SMOKE
    }
}
