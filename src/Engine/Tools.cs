/*
 * Static numeric and geometric helpers: forward and inverse interpolation, easing curves, clamping
 * and simple containment tests on Vector3 values.
 */
using Microsoft.Xna.Framework;

namespace GameEngine.Engine
{
    class Tools
    {
        /// <summary>
        /// Inverse of linear interpolation: (10, 20, 15) gives 0.5 and (10, 20, 25) gives 1.5,
        /// because the result is not clamped. Equal bounds return 0 instead of dividing by zero.
        /// </summary>
        public static float WhatIsAProgressBetween(float x0, float x1, float xp)
        {
            if (x0 == x1)
            {
                return 0f;
            }
            return (xp - x0) / (x1 - x0);
        }

        public delegate float InterpolationFunc(float v0, float v1, float progress);

        public static float InterpolateLinear(float value0, float value1, float progress)
        {
            return value0 + (value1 - value0) * progress;
        }

        /// <summary>
        /// Squares progress before blending, so a progress of 0.5 covers only 25% of the distance.
        /// </summary>
        public static float InterpolateQuadratic(float value0, float value1, float progress)
        {
            return value0 + (value1 - value0) * (progress * progress);
        }

        /// <summary>
        /// Maps xCurrent from [xBottom, xTop] onto [value0, value1]; equal bounds are not guarded,
        /// so float division yields infinity or NaN.
        /// </summary>
        public static float InterpolateLinear(float value0, float value1, float xBottom, float xTop, float xCurrent)
        {
            return value0 + (value1 - value0) * (xCurrent - xBottom) / (xTop - xBottom);
        }

        /// <summary>
        /// If min exceeds max, max is returned.
        /// </summary>
        public static float Clamp(float x, float min = 0f, float max = 1f)
        {
            return System.Math.Min(System.Math.Max(x, min), max);
        }

        public static int Clamp(int x, int min = 0, int max = 1)
        {
            return System.Math.Min(System.Math.Max(x, min), max);
        }

        /// <summary>
        /// Normalizes x to 0..1 between the edges, then applies 3x² − 2x³; for example, (0, 1,
        /// 0.25) gives 0.15625.
        /// </summary>
        public static float SmoothStep(float e1, float e2, float x)
        {
            x = Clamp((x - e1) / (e2 - e1), 0f, 1f);
            return x * x * (3f - 2f * x);
        }

        /// <summary>
        /// Uses the same normalization, then applies 6x⁵ − 15x⁴ + 10x³, whose first and second
        /// derivatives are zero at both ends; (0, 1, 0.5) gives 0.5.
        /// </summary>
        public static float SmootherStep(float e1, float e2, float x)
        {
            x = Clamp((x - e1) / (e2 - e1), 0f, 1f);
            return x * x * x * (x * (x * 6f - 15f) + 10f);
        }
        /// <summary>
        /// Checks only that line1p0.X lies within line0's X span and that line0p0.Z lies within
        /// line1's Z span. Y and the remaining coordinates are ignored, and both spans must be
        /// given low-to-high or the test fails.
        /// </summary>
        public static bool IsPointBetweenPoints(Vector3 line0p0, Vector3 line0p1, Vector3 line1p0, Vector3 line1p1)
        {
            if (line0p0.X <= line1p0.X && line1p0.X <= line0p1.X)
            {
                if (line1p0.Z <= line0p0.Z && line0p0.Z <= line1p1.Z)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// bottomCenter is a struct copy, so shifting it to the left edge does not affect the
        /// caller. The test uses X and Y only, with inclusive edges; for example, width 4 centered
        /// at X 10 accepts X from 8 through 12.
        /// </summary>
        public static bool IsPointInRectangle(Vector3 point, Vector3 bottomCenter, float width, float height)
        {
            bottomCenter.X -= width / 2f;
            if (point.X < bottomCenter.X)
            {
                return false;
            }
            if (point.X > bottomCenter.X + width)
            {
                return false;
            }
            if (point.Y < bottomCenter.Y)
            {
                return false;
            }
            if (point.Y > bottomCenter.Y + height)
            {
                return false;
            }
            return true;
        }
    }
}
