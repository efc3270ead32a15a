/*
 * Builds and animates the game over screen. ShowGameOverUI reads the per-category scores, the
 * total and the letter rating from the rating system manager, fills the panels, sets the win, loss
 * or demo message and starts a chain of tweens. TweenPanel hides every element at zero scale,
 * grows the inner panel and fades in the backdrop. After a delay TweenPanelElemnets grows the
 * score rows, then TweenScore brings in the meta score, the total and the rating letter with a
 * sound. SetNewRank runs on its own to pop in a rank badge.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverMenuManager : MonoBehaviour
{
  [SerializeField]
  private GameObject GameOverPanel;

  [SerializeField]
  private GameObject insideGameOverPanel;

  [SerializeField]
  private Image GameOverBlackPanel;

  [SerializeField]
  private List<SocrePanelController> socrePanelControllersList;

  [SerializeField]
  private SocrePanelController socreScorePanelController;

  [SerializeField]
  private SocrePanelController metaScorePanelController;

  [SerializeField]
  private TextMeshProUGUI ratingText;

  [SerializeField]
  private TextMeshProUGUI GameOverText;

  [Space]
  [SerializeField]
  private GameObject NewRankObject;

  [SerializeField]
  private TextMeshProUGUI rankText;

  public void ShowGameOverUI(bool isWon)
  {
    List<ScoreRatingContainer> scores = SceneSingleton<RatingSystemManager>.Instance.GetScoreRatingContainers();

    ScoreRatingContainer scoreContainer = SceneSingleton<RatingSystemManager>.Instance.GetScoreContainer();
    LetterRating letterRating = SceneSingleton<RatingSystemManager>.Instance.GetScoreRating();

    if (scores.Count > socrePanelControllersList.Count)
    {
      Debug.LogError("Score Rating sent is bigger than the number of Score Game Over Panels");
    }

    // reset and deactive all score panels
    foreach (var childPanel in socrePanelControllersList)
    {
      childPanel.gameObject.SetActive(false);
    }

    // reactive score panels that are used
    for (int i = 0; i < scores.Count; i++)
    {
      socrePanelControllersList[i].gameObject.SetActive(true);
      socrePanelControllersList[i].SetPanel(scores[i], addPts: true);
    }

    // set total score and meta score
    socreScorePanelController.SetPanel(scoreContainer, addPts: true);
    // The meta points come from the letter rating. Unlike the other panels, this one is set with
    // addPts false.
    metaScorePanelController.SetPanel(new ScoreRatingContainer("GameOver_Scraps", Singleton<RatingDataStore>.Instance.GetLetterMetaPoints(letterRating)), false);

    // set rating letter
    ratingText.text = letterRating.title;

    // set win/lost text
    if (isWon)
    {
      GameOverText.text = Singleton<LocalizationSystem>.Instance.GetIDString("GameOver_Won");
    }
    else
    {
      GameOverText.text = Singleton<LocalizationSystem>.Instance.GetIDString("GameOver_Lost");
    }

    // if demo and is finished
    if (Singleton<DemoBuildManager>.Instance != null && Singleton<DemoBuildManager>.Instance.IsDemoEnabled())
    {
      GameOverText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Demo_Thanks");
    }

    GameOverPanel.SetActive(true);

    TweenPanel();
  }

  public void SetNewRank(int currentRank)
  {
    NewRankObject.SetActive(true);
    // A rank of 3 is shown as "#3".
    rankText.text = "#" + currentRank.ToString();

    // The badge shrinks from three times its size to normal, then plays the rating sound and a
    // short punch.
    TweenController.ScaleV3(NewRankObject.transform, 3, 1, TweenDuration.Very_Short, true, () =>
      {
        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.UI_Rate);
        TweenController.PunchScale(NewRankObject.transform, 0.5f, TweenDuration.Super_Short);
      });
  }

  private void TweenPanel()
  {
    // Zero scale hides each element before the panel opens so the later tweens grow it from
    // nothing; hidden rows are rescaled too.
    foreach (var socrePanelController in socrePanelControllersList)
    {
      ObjectSystem.ReScale(socrePanelController.gameObject, 0f);
    }

    ObjectSystem.ReScale(metaScorePanelController.gameObject, 0f);
    ObjectSystem.ReScale(ratingText.gameObject, 0f);
    ObjectSystem.ReScale(socreScorePanelController.gameObject, 0f);

    // KillTweens
    TweenController.KillTweens(insideGameOverPanel.transform);
    TweenController.KillTweens(GameOverBlackPanel.transform);

    // Inside panel scale from 0 to 75%
    TweenController.ScaleV3(
      insideGameOverPanel.transform,
      0,
      0.75f,
      TweenDuration.Very_Short);

    // Background alpha to 75%
    ImageSystem.Alphalizer(GameOverBlackPanel,
      0.75f,
      TweenDuration.Very_Short,
      true
      );

    // The rows wait for the same Very_Short duration that the inner panel uses to grow.
    TweenController.DelayedCall(TweenDuration.Very_Short, () =>
    {
      TweenPanelElemnets();
    });
  }

  private void TweenPanelElemnets()
  {
    foreach (var socrePanelController in socrePanelControllersList)
    {
      TweenController.ScaleV3(
        socrePanelController.transform,
        0,
        1,
        TweenDuration.Very_Short
        );
    }

    // The score stage starts after a Short delay, while each row grows over Very_Short.
    TweenController.DelayedCall(TweenDuration.Short, () =>
    {
      TweenScore();
    });
  }

  private void TweenScore()
  {
    // scale meta score
    TweenController.ScaleV3(
      metaScorePanelController.transform,
      0,
      1,
      TweenDuration.Very_Short
      );

    // The rating letter starts only after the total finishes growing, dropping from triple size to
    // normal before the sound and punch.
    TweenController.ScaleV3(
      socreScorePanelController.transform,
      0,
      1,
      TweenDuration.Very_Short,
      true,
      () =>
      {
        TweenController.ScaleV3(ratingText.transform, 3f, 1f, TweenDuration.Very_Short, true, () =>
        {
          Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.UI_Rate);
          TweenController.PunchScale(ratingText.transform, 0.5f, TweenDuration.Super_Short);
        });
      }
      );
  }
}
