/*
 * Maps each range category to a fixed distance, from 5 for Short to 20 for superLong, and exposes
 * one shared recoil range of 0.15.
 */
using UnityEngine;

public class TurretsDataStore : Singleton<TurretsDataStore>
{
  private static float TurretRecoilRange = 0.15f;

  public static float GetTurretRecoilRange() { return TurretRecoilRange; }

  public static float GetTurretRange(RangeType turretRange)
  {
    switch (turretRange)
    {
      case RangeType.Short: { return 5; }
      case RangeType.MidShort: { return 7; }
      case RangeType.Medium: { return 9; }
      case RangeType.Long: { return 12; }
      case RangeType.veryLong: { return 15; }
      case RangeType.superLong: { return 20; }
      // Any range not listed gives 0.
      default: return 0;
    }
  }
}
