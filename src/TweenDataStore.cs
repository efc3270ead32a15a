/*
 * Holds fixed animation values: GetTweenDuration turns a named duration into a float, from 0.25
 * for Super_Short up to 6 for Very_Long, and two methods return constant shake strength and
 * vibration.
 */
using DG.Tweening;
using UnityEngine;

public class TweenDataStore : MonoBehaviour
{
  public static float GetTweenDuration(TweenDuration duration)
  {
    switch (duration)
    {
      case TweenDuration.Super_Short: { return 0.25f; }
      case TweenDuration.Very_Short: { return 0.5f; }
      case TweenDuration.Short: { return 1f; }
      case TweenDuration.Medium: { return 1.5f; }
      case TweenDuration.Long: { return 3f; }
      case TweenDuration.Very_Long: { return 6f; }
      // Any duration not listed falls back to 0.5, the same as Very_Short.
      default: { return 0.5f; }
    }
  }

  public static float GetShakeStrength() { return 10; }
  public static int GetShakeVibration() { return 25; }
}
