/*
 * Small vector helpers that work on ref parameters and write their results in place. FastNormalize
 * scales by an approximate inverse length instead of dividing by a square root, so its results are
 * close to unit length but not exact. Cross reads every input before writing, so result may be the
 * same variable as a or b.
 */
using System;
using UnityEngine;

namespace Lightning.Utils
{
    internal static class MathUtils
    {
        // Fast inverse square root with one Newton step; finite for 0, so a zero vector stays zero.
        internal static float InvSqrt(float x)
        {
            float half = 0.5f * x;
            float y = BitConverter.Int32BitsToSingle(0x5f3759df - (BitConverter.SingleToInt32Bits(x) >> 1));
            return y * (1.5f - half * y * y);
        }

        internal static void FastNormalize(ref Vector3 v)
        {
            float inv = InvSqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            v.x *= inv;
            v.y *= inv;
            v.z *= inv;
        }

        internal static void Cross(ref Vector3 a, ref Vector3 b, ref Vector3 result)
        {
            float x = a.y * b.z - a.z * b.y;
            float y = a.z * b.x - a.x * b.z;
            float z = a.x * b.y - a.y * b.x;
            result.x = x;
            result.y = y;
            result.z = z;
        }

        internal static float Distance(ref Vector3 a, ref Vector3 b)
        {
            float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        internal static float RandomizeOffset(float offset)
        {
            // The float overload of Random.Range includes both ends, so the result lies in
            // [-offset, offset].
            return UnityEngine.Random.Range(-offset, offset);
        }
    }
}
