/*
 * Percent-based rate helpers in which percent is a fraction, so 0.2 means 20%. CalcPercent raises
 * a value for a positive percent and lowers it for a negative one, with the cut capped at 99% so a
 * positive value stays above zero.
 */
using UnityEngine;

public class UnityEngineSystem : MonoBehaviour
{
    public static float GetPerSecAmount(float amountPerSec, float percent = 0)
    {
        // Inverse of the adjusted rate: 4 per second with percent 0 gives 0.25 seconds per unit.
        return 1 / CalcPercent(amountPerSec, percent);
    }
    public static float GetTickAmount(float amountPerSec, float percent = 0)
    {
        // Divides by physics steps per second: 10 per second at a fixedDeltaTime of 0.02 gives 0.2
        // per step.
        return CalcPercent(amountPerSec, percent) / (1f / Time.fixedDeltaTime);
    }

    public static float GetPercent(float value, float percent)
    {
        return value * percent;
    }

    public static float CalcPercent(float value, float percent)
    {
        if (percent < 0)
        {
            return SubtractPercent(value, -percent);
        }

        return AddPercent(value,percent);
    }

    private static float AddPercent(float value, float percent)
    {
        return value + (value * percent);
    }

    private static float SubtractPercent(float value, float percent)
    {
        // A cut of 100% or more becomes 99%, so 10 with -1.5 gives 0.1.
        if (percent >= 1)
        {
            percent = 0.99f;
        }

        return value - (value * percent);
    }
}
