/*
 * Stand-in for the EasingFunction plugin: the eases the game calls, computed from their usual
 * formulas (start, end, value from 0 to 1), and GetEasingFunction for the Ease names it passes.
 */
using UnityEngine;

public static class EasingFunction
{
    public enum Ease { EaseInOutQuad, EaseOutExpo, EaseInBack, EaseOutElastic, EaseInOutElastic }

    public delegate float Function(float s, float e, float v);

    public static Function GetEasingFunction(Ease easingFunction)
    {
        switch (easingFunction)
        {
            case Ease.EaseInOutQuad: return EaseInOutQuad;
            case Ease.EaseOutExpo: return EaseOutExpo;
            case Ease.EaseInBack: return EaseInBack;
            case Ease.EaseOutElastic: return EaseOutElastic;
            default: return EaseInOutElastic;
        }
    }

    public static float EaseInOutQuad(float start, float end, float value)
    {
        end -= start;
        value *= 2f;
        if (value < 1f) return end * 0.5f * value * value + start;
        value -= 1f;
        return -end * 0.5f * (value * (value - 2f) - 1f) + start;
    }

    public static float EaseOutExpo(float start, float end, float value)
    {
        // At value 1 this stub returns end exactly; the plugin's formula has no such case and
        // gives start + (end - start) * (1 - 1/1024), just short of end.
        return (end - start) * (value >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * value)) + start;
    }

    public static float EaseInBack(float start, float end, float value)
    {
        const float overshoot = 1.70158f;
        return (end - start) * value * value * ((overshoot + 1f) * value - overshoot) + start;
    }

    public static float EaseOutElastic(float start, float end, float value)
    {
        if (value <= 0f) return start;
        if (value >= 1f) return end;
        const float period = 0.3f;
        return (end - start) * (Mathf.Pow(2f, -10f * value) * Mathf.Sin((value - period / 4f) * (2f * Mathf.PI) / period) + 1f) + start;
    }

    public static float EaseInOutElastic(float start, float end, float value)
    {
        if (value <= 0f) return start;
        if (value >= 1f) return end;
        const float period = 0.3f * 1.5f;
        float v = value * 2f - 1f;
        float wave = Mathf.Sin((v - period / 4f) * (2f * Mathf.PI) / period);
        float change = end - start;
        if (v < 0f) return -0.5f * change * Mathf.Pow(2f, 10f * v) * wave + start;
        return change * Mathf.Pow(2f, -10f * v) * wave * 0.5f + change + start;
    }
}
