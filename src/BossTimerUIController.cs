/*
 * Fills a boss progress bar across the stretch of heat-timer progress between the previous and the
 * next boss mark, using values sent by the heat manager's timer event; after EndBossTimer the bar
 * stays full.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossTimerUIController : SceneSingleton<BossTimerUIController>
{
  [SerializeField]
  private Image bossFillerImage;

  private float lastBossPercent;
  private float nextBossPercent;

  private bool endTimer = false;

  private void OnEnable()
  {
    SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += ChangeBarValue;
  }

  private void OnDisable()
  {
    // The null check skips unsubscribing when the heat manager instance no longer exists.
    if (SceneSingleton<GameHeatManager>.Instance != null)
    {
      SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= ChangeBarValue;
    }
  }

  public void SetBossTimer(float nextPercent)
  {
    // Each call moves the old target into the start, so the bar always spans from the previous
    // mark to the new one.
    lastBossPercent = nextBossPercent;
    nextBossPercent = nextPercent;
  }

  public void EndBossTimer()
  {
    endTimer = true;
    bossFillerImage.fillAmount = 1;
  }

  public void ChangeBarValue(float timePercent)
  {
    if (endTimer)
    {
      return;
    }

    timePercent -= lastBossPercent;

    float bossTimeSpan = nextBossPercent - lastBossPercent;

    // With last 0.2, next 0.5 and a timer of 0.35, the fill is (0.35 - 0.2) / 0.3 = 0.5.
    bossFillerImage.fillAmount = timePercent / bossTimeSpan;
  }
}
