using UnityEngine;

namespace Quadanor.Core
{
    public static class Mathl
    {
        /// <summary>
        /// Signed angle in degrees that turns from onto to, counter-clockwise positive, e.g. from
        /// (1, 0) to (0, 1) gives 90.
        /// </summary>
        public static float GetAngle(Vector2 to, Vector2 from)
        {
            return Mathf.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Remainder that is never negative, e.g. Mod(-1, 8) gives 7.
        /// </summary>
        public static int Mod(int value, int divisor)
        {
            return ((value % divisor) + divisor) % divisor;
        }

        /// <summary>
        /// Snaps value to target once it is within eps of it.
        /// </summary>
        public static float RoundLerp(float value, float target, float eps)
        {
            return Mathf.Abs(value - target) < eps ? target : value;
        }
    }
}
