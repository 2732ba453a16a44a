// Stand-in for the game's RWCustom helpers: the vector and colour math that the plug-in calls,
// worked out from the names and callers. Angles are in degrees, 0 pointing up, turning clockwise.
using System;
using UnityEngine;

namespace RWCustom {
    public struct IntVector2 {
        public int x, y;
        public IntVector2(int x, int y) { this.x = x; this.y = y; }
    }

    public static class Custom {
        public static Vector2 DegToVec(float deg) {
            double rad = deg * Math.PI / 180.0;
            return new Vector2((float)Math.Sin(rad), (float)Math.Cos(rad));
        }

        public static float VecToDeg(Vector2 v) => (float)(Math.Atan2(v.x, v.y) * 180.0 / Math.PI);

        // A random normalized vector.
        public static Vector2 RNV() => DegToVec(UnityEngine.Random.value * 360f);

        public static Vector2 DirVec(Vector2 from, Vector2 to) => (to - from).normalized;

        public static Vector2 PerpendicularVector(Vector2 from, Vector2 to) {
            Vector2 dir = DirVec(from, to);
            return new Vector2(-dir.y, dir.x);
        }

        // Maps val from [fromA, fromB] onto [toA, toB], clamped, with the share raised to exponent.
        public static float LerpMap(float val, float fromA, float fromB, float toA, float toB, float exponent) =>
            Mathf.Lerp(toA, toB, Mathf.Pow(Mathf.InverseLerp(fromA, fromB, val), exponent));

        // Cubic Bezier curve from A to B, leaving A toward cA and arriving at B from cB.
        public static Vector2 Bezier(Vector2 A, Vector2 cA, Vector2 B, Vector2 cB, float f) {
            float u = 1f - f;
            return A * (u * u * u) + cA * (3f * u * u * f) + cB * (3f * u * f * f) + B * (f * f * f);
        }

        public static Color RGB2RGBA(Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);
    }
}
