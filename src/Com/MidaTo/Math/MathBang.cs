using UnityEngine;

namespace Com.MidaTo.Math
{
    public static class MathBang
    {
        public static float Abs(float value)
        {
            return value < 0f ? -value : value;
        }

        // Like Mathf.Sign, 0 counts as positive: callers read the sign as a direction.
        public static float Sign(float value)
        {
            return value < 0f ? -1f : 1f;
        }

        public static int Sign(int value)
        {
            return value < 0 ? -1 : 1;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        // The colour with its alpha moved from its own towards alpha by t.
        public static Color LerpAlpha(Color color, float alpha, float t)
        {
            color.a = Lerp(color.a, alpha, t);
            return color;
        }

        // Maps value from the range min..max onto newMin..newMax, clamped to the new range.
        public static float RelativeClamp(float value, float min, float max, float newMin, float newMax)
        {
            float t = Clamp01((value - min) / (max - min));
            return newMin + (newMax - newMin) * t;
        }
    }
}
