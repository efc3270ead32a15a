/*
 * Runs the mission select menu. ShowPlayMenu moves the camera, binds Esc to back, reads the
 * current mission index from MissionDataStore and fills in the texts, difficulty slider, objective
 * image, buttons and leaderboard. NextMission and PreviousMission wrap around the mission list and
 * write the choice back to the store before refreshing. RefreshButtons chooses between the demo,
 * research and play buttons, and reruns on each meta-point change while the component is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Mathf;

public class PlayUIManager : SceneSingleton<PlayUIManager>
{
	[SerializeField] private Vector3 CamPos;

	[Space]
	[SerializeField] private GameObject backButton;
	[SerializeField] private GameObject demoButton;

	[SerializeField] private TextMeshProUGUI missionDiffecultyText;
	[SerializeField] private IntervalSliderController missionDiffecultySlider;

	int currentMissionID;

	[Space]
	[SerializeField] private TextMeshProUGUI missionText;
	[SerializeField] private TextMeshProUGUI missionDescText;
	[SerializeField] private Image missionObjectiveImage;
	Mission currentMission;

	[Header("Research Cost")]
	[SerializeField] private GameObject playButton;
	[SerializeField] private Button researchButton;
	[SerializeField] private TextMeshProUGUI costText;
	[SerializeField] private GameObject scrapsAmountUI;

	private void OnEnable()
    {
		// Subscribing here and unsubscribing in OnDisable means only an active menu reacts to
		// point changes.
		Singleton<MetaEconomySystem>.Instance.OnMetaChange += OnMetaChange;
	}

	private void OnDisable()
	{
		Singleton<MetaEconomySystem>.Instance.OnMetaChange -= OnMetaChange;
	}

	void OnMetaChange(int metaPoints)
	{
		RefreshButtons();
	}

	// Menu
	public void ShowPlayMenu()
    {
		SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(() => { BackButton(); });
		// The back button appears only in the camera callback, so it cannot be pressed mid-move.
		SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetPos(CamPos, () =>
		{
			backButton.SetActive(true);
			backButton.GetComponent<Button>().interactable = true;
		});
		SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetZoom(-1);

		RefreshButtons();
		currentMissionID = Singleton<MissionDataStore>.Instance.GetCurrentMissionIndex();
		RefreshSliders();
		RefreshMissionUI();
	}

	public void BackButton()
    {
		backButton.SetActive(false);
		backButton.GetComponent<Button>().interactable = false;
		SceneSingleton<MainMenuManager>.Instance.ShowMainMenu();
	}

	/// <summary>
	/// ToggleAllButton switches every reward on. ApplyButton saves them and, through
	/// ToggleResearchUIManager.BackButton, calls ShowPlayMenu again before the store data and
	/// sliders are refreshed.
	/// </summary>
	public void ResetModifiers()
    {
		SceneSingleton<ToggleResearchUIManager>.Instance.ToggleAllButton();
		SceneSingleton<ToggleResearchUIManager>.Instance.ApplyButton();
		Singleton<MissionDataStore>.Instance.RefreshData();
		RefreshSliders();
	}

	public void PlayButton()
	{
		Singleton<BackgroundAudioManager>.Instance.PlayBackgroundAudio(Singleton<AudioDataStore>.Instance.InGameAudioClipsList);
		Singleton<ScenesManager>.Instance.GoToGameScene();
	}

	private void RefreshSliders()
	{
		// The slider maximum is count minus one, so with 4 difficulties it spans indices 0..3. The
		// store's SetMissionDifficulty is passed as the change callback, so moving the slider
		// writes straight to the store.
		missionDiffecultySlider.SetSlider(Singleton<MissionDataStore>.Instance.GetDifficultyCount() - 1, Singleton<MissionDataStore>.Instance.GetCurrentMissionDifficultyIndex(), Singleton<MissionDataStore>.Instance.SetMissionDifficulty);
		missionObjectiveImage.sprite = Singleton<MissionDataStore>.Instance.GetCurrentMissionObjective().objectiveSprite;
		RefreshSlidersText();
	}

	public void RefreshSlidersText()
    {
		// Shows the localized difficulty name in parentheses and refreshes the objective image,
		// which can differ per difficulty.
		missionDiffecultyText.text = "(" + Singleton<MissionDataStore>.Instance.GetDifficultyText(Singleton<MissionDataStore>.Instance.GetCurrentMissionDifficulty().difficultyType) + ")";
		missionObjectiveImage.sprite = Singleton<MissionDataStore>.Instance.GetCurrentMissionObjective().objectiveSprite;
	}

	void RefreshMissionUI()
    {
		// Texts come from the mission at currentMissionID, while the leaderboard uses the store's
		// current mission. NextMission and PreviousMission keep the two aligned by calling
		// SetCurrentMission first.
		currentMission = Singleton<MissionDataStore>.Instance.GetCurrentMission(currentMissionID);
		missionText.text = Singleton<LocalizationSystem>.Instance.GetIDString(currentMission.MissionNameTextID);
		missionDescText.text = Singleton<LocalizationSystem>.Instance.GetIDString(currentMission.MissionDescTextID);
		RefreshSliders();
		RefreshButtons();
		SceneSingleton<GameLeaderboardUIManager>.Instance.LoadMissionLeaderboard(Singleton<MissionDataStore>.Instance.GetCurrentMission());
	}

	public void NextMission()
    {
		// Wraps forward: with 3 missions, index 2 goes to 0.
		currentMissionID += 1;
		if(currentMissionID >= Singleton<MissionDataStore>.Instance.GetMissionsCount())
        {
			currentMissionID = 0;
		}
		Singleton<MissionDataStore>.Instance.SetCurrentMission(currentMissionID);
		RefreshMissionUI();
	}

	public void PreviousMission()
	{
		// Wraps backward: with 3 missions, index 0 goes to 2.
		currentMissionID -= 1;
		if (currentMissionID < 0)
		{
			currentMissionID = Singleton<MissionDataStore>.Instance.GetMissionsCount() - 1;
		}
		Singleton<MissionDataStore>.Instance.SetCurrentMission(currentMissionID);
		RefreshMissionUI();
	}

	public void RefreshButtons()
	{
		// This local hides the field and always reads the store's current mission.
		Mission currentMission = Singleton<MissionDataStore>.Instance.GetCurrentMission();
		demoButton.SetActive(false);
		// A missing DemoBuildManager counts as a full build. In a demo, a locked-out mission shows
		// only the demo button, and the early return leaves the scraps and cost UI as they were.
		if (Singleton<DemoBuildManager>.Instance != null && Singleton<DemoBuildManager>.Instance.IsDemoEnabled())
		{
			if (!Singleton<DemoBuildManager>.Instance.IsMissionAvilable(currentMission))
			{
				demoButton.SetActive(true);
				researchButton.gameObject.SetActive(false);
				playButton.SetActive(false);
				return;
			}
		}
		// Exactly one of play or research is shown. Research is clickable only when
		// CanUnlockMission allows it.
		playButton.SetActive(currentMission.IsMissionUnlocked());
		researchButton.gameObject.SetActive(!currentMission.IsMissionUnlocked());
		researchButton.interactable = currentMission.CanUnlockMission();
		scrapsAmountUI.gameObject.SetActive(!Singleton<MissionDataStore>.Instance.IsAllMissionUnlocked());
		costText.text = currentMission.MissionCost.ToString();
	}

	public void ResearchMission()
    {
		// Refreshes at once so the play button replaces the research button.
		Singleton<MissionDataStore>.Instance.GetCurrentMission().UnlockMission();
		RefreshButtons();
	}
}
