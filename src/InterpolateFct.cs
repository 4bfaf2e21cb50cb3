/*
 * Maps elapsed time onto a value between a start and an end along a chosen easing curve. Interpol
 * switches on the Equations member and passes its four arguments straight to the matching curve.
 * Each curve is a pure function with no shared state, so calls may come in any order and t may
 * even run backwards. No curve clamps t, so values outside 0 to d extrapolate. A d of zero divides
 * by zero and yields infinity or NaN rather than an exception.
 */
using UnityEngine;

// Easing equations in the usual form: t is the elapsed time, b the start value, c the change
// (end minus start) and d the duration. Each returns b at t = 0 and b + c at t = d.
public static class InterpolateFct
{
    public enum Equations
    {
        Linear,
        QuadEaseIn,
        QuadEaseOut,
        QuadEaseInOut,
        CubicEaseIn,
        CubicEaseOut,
        CubicEaseInOut,
        QuartEaseIn,
        QuartEaseInOut,
        QuintEaseOut,
        SineEaseIn,
        SineEaseOut,
        ExpoEaseIn,
        ExpoEaseOut,
        ElasticEaseIn,
        ElasticEaseOut,
        BackEaseOut,
        BackEaseInOut,
        BounceEaseIn,
        BounceEaseOut,
        BounceEaseInOut
    }

    public static float Interpol(Equations _eq, float t, float b, float c, float d)
    {
        switch (_eq)
        {
            case Equations.QuadEaseIn:
                return QuadEaseIn(t, b, c, d);
            case Equations.QuadEaseOut:
                return QuadEaseOut(t, b, c, d);
            case Equations.QuadEaseInOut:
                return QuadEaseInOut(t, b, c, d);
            case Equations.CubicEaseIn:
                return CubicEaseIn(t, b, c, d);
            case Equations.CubicEaseOut:
                return CubicEaseOut(t, b, c, d);
            case Equations.CubicEaseInOut:
                return CubicEaseInOut(t, b, c, d);
            case Equations.QuartEaseIn:
                return QuartEaseIn(t, b, c, d);
            case Equations.QuartEaseInOut:
                return QuartEaseInOut(t, b, c, d);
            case Equations.QuintEaseOut:
                return QuintEaseOut(t, b, c, d);
            case Equations.SineEaseIn:
                return SineEaseIn(t, b, c, d);
            case Equations.SineEaseOut:
                return SineEaseOut(t, b, c, d);
            case Equations.ExpoEaseIn:
                return ExpoEaseIn(t, b, c, d);
            case Equations.ExpoEaseOut:
                return ExpoEaseOut(t, b, c, d);
            case Equations.ElasticEaseIn:
                return ElasticEaseIn(t, b, c, d);
            case Equations.ElasticEaseOut:
                return ElasticEaseOut(t, b, c, d);
            case Equations.BackEaseOut:
                return BackEaseOut(t, b, c, d);
            case Equations.BackEaseInOut:
                return BackEaseInOut(t, b, c, d);
            case Equations.BounceEaseIn:
                return BounceEaseIn(t, b, c, d);
            case Equations.BounceEaseOut:
                return BounceEaseOut(t, b, c, d);
            case Equations.BounceEaseInOut:
                return BounceEaseInOut(t, b, c, d);
        }
        // Linear has no case of its own: it and any integer outside the listed members end up
        // here.
        return Linear(t, b, c, d);
    }

    static float Linear(float t, float b, float c, float d)
    {
        return b + c * t / d;
    }

    static float QuadEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t + b;
    }

    public static float QuadEaseOut(float t, float b, float c, float d)
    {
        t /= d;
        return -c * t * (t - 2f) + b;
    }

    public static float QuadEaseInOut(float t, float b, float c, float d)
    {
        // t now runs from 0 to 2, so t < 1 selects the first half. At t = d/2 the second branch
        // gets t = 0 and returns -c/2 * (0 - 1) + b = b + c/2.
        t /= d / 2f;
        if (t < 1f)
        {
            return c / 2f * t * t + b;
        }
        t -= 1f;
        return -c / 2f * (t * (t - 2f) - 1f) + b;
    }

    static float CubicEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * t + b;
    }

    static float CubicEaseOut(float t, float b, float c, float d)
    {
        // t runs from -1 to 0 here, which puts the flat part of the cube at the end. At t = 0 this
        // gives c * (-1 + 1) + b = b.
        t = t / d - 1f;
        return c * (t * t * t + 1f) + b;
    }

    static float CubicEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2f;
        if (t < 1f)
        {
            return c / 2f * t * t * t + b;
        }
        // This shifts the second half from 1..2 to -1..0, so it mirrors the first half about the
        // midpoint.
        t -= 2f;
        return c / 2f * (t * t * t + 2f) + b;
    }

    static float QuartEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * t * t + b;
    }

    static float QuartEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2f;
        if (t < 1f)
        {
            return c / 2f * t * t * t * t + b;
        }
        t -= 2f;
        return -c / 2f * (t * t * t * t - 2f) + b;
    }

    static float QuintEaseOut(float t, float b, float c, float d)
    {
        t = t / d - 1f;
        return c * (t * t * t * t * t + 1f) + b;
    }

    static float SineEaseIn(float t, float b, float c, float d)
    {
        // The cosine falls from 1 to 0 as t goes from 0 to d, so the result moves from b to b + c.
        return -c * Mathf.Cos(t / d * (Mathf.PI / 2f)) + c + b;
    }

    static float SineEaseOut(float t, float b, float c, float d)
    {
        return c * Mathf.Sin(t / d * (Mathf.PI / 2f)) + b;
    }

    static float ExpoEaseIn(float t, float b, float c, float d)
    {
        // Without this test, t = 0 would give c * 2^-10 + b, slightly off b. The test is exact
        // float equality, so only a t of exactly 0 takes it.
        if (t == 0f)
        {
            return b;
        }
        return c * Mathf.Pow(2f, 10f * (t / d - 1f)) + b;
    }

    static float ExpoEaseOut(float t, float b, float c, float d)
    {
        // Same reason at the other end: the formula alone gives c * (1 - 2^-10) + b at t = d, just
        // short of b + c.
        if (t == d)
        {
            return b + c;
        }
        return c * (-Mathf.Pow(2f, -10f * t / d) + 1f) + b;
    }

    // Period 0.3 of the duration, amplitude equal to the change.
    static float ElasticEaseIn(float t, float b, float c, float d)
    {
        if (t == 0f)
        {
            return b;
        }
        t /= d;
        // Checked after the division, so only a t exactly equal to d lands here.
        if (t == 1f)
        {
            return b + c;
        }
        float p = d * 0.3f;
        float s = p / 4f;
        // Shifting t to -1..0 makes the power term reach 1 at the end. The phase offset s makes
        // the sine equal sin(-π/2) = -1 there, so the formula lands on b + c.
        t -= 1f;
        return -(c * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p)) + b;
    }

    public static float ElasticEaseOut(float t, float b, float c, float d)
    {
        if (t == 0f)
        {
            return b;
        }
        t /= d;
        if (t == 1f)
        {
            return b + c;
        }
        float p = d * 0.3f;
        float s = p / 4f;
        // Just after t = 0 the power term is near 1 and the sine near -1, which cancels the + c
        // and leaves about b. The swing then decays as 2^(-10t).
        return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
    }

    // Overshoot 1.70158 gives about 10 percent past the end value.
    static float BackEaseOut(float t, float b, float c, float d)
    {
        float s = 1.70158f;
        t = t / d - 1f;
        return c * (t * t * ((s + 1f) * t + s) + 1f) + b;
    }

    static float BackEaseInOut(float t, float b, float c, float d)
    {
        // The in-out form scales the overshoot constant up from the one BackEaseOut uses. Each
        // half then covers c/2.
        float s = 1.70158f * 1.525f;
        t /= d / 2f;
        if (t < 1f)
        {
            return c / 2f * (t * t * ((s + 1f) * t - s)) + b;
        }
        t -= 2f;
        return c / 2f * (t * t * ((s + 1f) * t + s) + 2f) + b;
    }

    static float BounceEaseIn(float t, float b, float c, float d)
    {
        // Plays BounceEaseOut backwards in time and flips it. At t = 0 this gives c - c + b = b;
        // at t = d it gives c - 0 + b.
        return c - BounceEaseOut(d - t, 0f, c, d) + b;
    }

    public static float BounceEaseOut(float t, float b, float c, float d)
    {
        t /= d;
        // There are four parabolas. Since 2.75² = 7.5625, the first reaches exactly c at t =
        // 1/2.75. Each later arc touches c at both of its bounds and dips in its middle to 0.75,
        // 0.9375 and then 0.984375 of c.
        if (t < 1f / 2.75f)
        {
            return c * (7.5625f * t * t) + b;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return c * (7.5625f * t * t + 0.75f) + b;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return c * (7.5625f * t * t + 0.9375f) + b;
        }
        // This branch takes every t from 2.5/2.75 upward, including a t past d, which keeps
        // following this last arc.
        t -= 2.625f / 2.75f;
        return c * (7.5625f * t * t + 0.984375f) + b;
    }

    public static float BounceEaseInOut(float t, float b, float c, float d)
    {
        // Doubling t squeezes a whole bounce into each half of d, and the result is then halved in
        // height. At t = d/2 the second branch gives BounceEaseOut(0) = 0 plus c/2.
        if (t < d / 2f)
        {
            return BounceEaseIn(t * 2f, 0f, c, d) * 0.5f + b;
        }
        return BounceEaseOut(t * 2f - d, 0f, c, d) * 0.5f + c * 0.5f + b;
    }
}
