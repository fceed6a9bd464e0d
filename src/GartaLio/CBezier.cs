using UnityEngine;

namespace GartaLio
{
    /// <summary>
    /// Cubic Bezier curve from p0 to p3 with control points p1 and p2.
    /// </summary>
    public static class CBezier
    {
        private const int LENGTH_STEPS = 64;

        public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            t = Mathf.Clamp01(t);
            float u = 1f - t;
            return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
        }

        public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            t = Mathf.Clamp01(t);
            float u = 1f - t;
            return (p1 - p0) * (3f * u * u) + (p2 - p1) * (6f * u * t) + (p3 - p2) * (3f * t * t);
        }

        /// <summary>
        /// Arc length, summed over LENGTH_STEPS chords.
        /// </summary>
        public static float Length(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            float tLength = 0;
            Vector3 tLast = p0;
            for (int i = 1; i <= LENGTH_STEPS; i++)
            {
                Vector3 tNext = GetPoint(p0, p1, p2, p3, i / (float)LENGTH_STEPS);
                tLength += (tNext - tLast).magnitude;
                tLast = tNext;
            }
            return tLength;
        }
    }
}
