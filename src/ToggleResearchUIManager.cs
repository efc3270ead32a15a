/*
 * Runs the menu that switches rewards on and off once toggle research is unlocked. Start collects
 * the child ToggleRewardControllers, and ShowMenu reloads each one's state. RefreshRewards counts
 * toggled and togglable rewards, updates the label and indicator, and enables Apply only when the
 * toggled count reaches MinToggableRewards. Apply writes each choice, saves and returns to the
 * play menu. Unlocking spends researchCost meta points and records the unlock under saveString.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToggleResearchUIManager : SceneSingleton<ToggleResearchUIManager>
{
	[SerializeField] private Vector3 CamPos;

	[Space]
	[SerializeField] private GameObject backButton;
	[SerializeField] private Button applyButton;
	[SerializeField] private TextMeshProUGUI rewardsCountText;
	[SerializeField] private GameObject playRewardsActivated;
	[SerializeField] private GameObject playRewardsDeActivated;
	List<ToggleRewardController> toggleRewardControllersList;
	[SerializeField] int researchCost = 200;
	[SerializeField] private TextMeshProUGUI costText;

	List<Reward> rewards;

	int toggledRewardsCount;

	[Header("Research Cost")]
	static string saveString = "ToggleResearches";

	[Space]
	[SerializeField] private GameObject buttonsPanel;
	[SerializeField] private GameObject ResearchPanel;
	[SerializeField] private Button ResearchButton;
	[SerializeField] private GameObject scrapsAmountUI;
	[SerializeField] private GameObject demoButton;

	private void Start()
	{
		// Without includeInactive, controllers on inactive objects at Start are left out. The list
		// stays null until Start has run, and every loop below needs it.
		this.toggleRewardControllersList = GetComponentsInChildren<ToggleRewardController>().ToList();
		RefreshRewards();
	}

	private void OnEnable()
	{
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
	public void ShowMenu()
    {
		SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(() => { BackButton(); });
		SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetPos(CamPos, () =>
			{
				backButton.SetActive(true);
				backButton.GetComponent<Button>().interactable = true;
			});
		SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetZoom(-1);

		LoadRewards();
		RefreshButtons();
	}

    public void BackButton()
    {
		backButton.SetActive(false);
		backButton.GetComponent<Button>().interactable = false;
		// Back leads to the play menu, not the main menu, since this menu opens from there.
		SceneSingleton<PlayUIManager>.Instance.ShowPlayMenu();
	}

	// Toggle
	public void ToggleAllButton()
    {
        foreach (var item in toggleRewardControllersList)
        {
			item.ToggleReward(true);
        }
		RefreshRewards();
	}

	public void ToggleNoneButton()
	{
		foreach (var item in toggleRewardControllersList)
		{
			item.ToggleReward(false);
		}
		RefreshRewards();

	}

	public void ApplyButton()
    {
		// Apply stays disabled until RefreshRewards next enables it.
		applyButton.interactable = false;
		SaveRewards();
		SaveSystem.SaveGame();
		BackButton();
	}

	void LoadRewards()
    {
		foreach (ToggleRewardController rewardController in toggleRewardControllersList)
		{
			rewardController.SetReward();
		}
		RefreshRewards();
	}

	public void RefreshRewards()
    {
		toggledRewardsCount = 0;
		int togglableCount = 0;
		foreach (ToggleRewardController rewardController in toggleRewardControllersList)
		{
			rewardController.RefreshReward();
			if (rewardController.IsToggled())
            {
				toggledRewardsCount += 1;
			}
			if (rewardController.IsTogglable())
			{
				togglableCount += 1;
			}			
		}
		// Shows the toggled count against the minimum. With a minimum of 5 and 3 toggled, it reads
		// "3/5".
		rewardsCountText.text = toggledRewardsCount.ToString() + "/" + RewardDataStore.MinToggableRewards.ToString();
		// The deactivated indicator shows when the toggled count equals the togglable count; the
		// activated one shows otherwise.
		playRewardsDeActivated.SetActive(toggledRewardsCount == togglableCount);
		playRewardsActivated.SetActive(toggledRewardsCount != togglableCount);
		applyButton.interactable = CanApplyToggles();
		// Colour index 1 marks an allowed selection and 0 one below the minimum.
		rewardsCountText.color = Singleton<RewardDataStore>.Instance.GetRewardPercentBuffColor(CanApplyToggles() ? 1 : 0);
	}

	public void SaveRewards()
    {
		foreach (ToggleRewardController rewardController in toggleRewardControllersList)
		{
			if (rewardController.IsToggled())
			{
				// Pushes each controller's on or off choice into all of its rewards.
				rewardController.ToggleAllRewards();
			}
			else
            {
				rewardController.UnToggleAllRewards();
			}
		}
	}

	bool CanApplyToggles()
    {
		return toggledRewardsCount >= RewardDataStore.MinToggableRewards;
	}

	public void RefreshButtons()
	{
		demoButton.SetActive(false);
		if (Singleton<DemoBuildManager>.Instance != null && Singleton<DemoBuildManager>.Instance.IsDemoEnabled())
        {
			demoButton.SetActive(true);
			ResearchPanel.gameObject.SetActive(false);
			scrapsAmountUI.gameObject.SetActive(false);
			buttonsPanel.SetActive(false);
			return;
        }
		// Unlocked shows the toggle buttons; locked shows the research panel and scraps UI
		// instead.
		buttonsPanel.SetActive(isToggleResearchesUnlocked());
		ResearchPanel.gameObject.SetActive(!isToggleResearchesUnlocked());
		scrapsAmountUI.gameObject.SetActive(!isToggleResearchesUnlocked());
		// Re-evaluated on each meta-point change, so the button tracks what can be afforded.
		ResearchButton.interactable = Singleton<MetaEconomySystem>.Instance.CanSpendMetaPoints(researchCost);
		costText.text = researchCost.ToString();
	}

	public void ResearchSystem()
    {
		// Points are spent before the unlock is recorded. RefreshButtons then swaps the research
		// panel for the toggle buttons.
		Singleton<MetaEconomySystem>.Instance.ModifyMetaPoints(-researchCost);
		SaveSystem.UnlockSystem(saveString);
		RefreshButtons();
	}

	public bool isToggleResearchesUnlocked()
	{
		// Steam beta builds treat the system as unlocked whatever the save says.
		if (Singleton<GameBuildManager>.Instance != null && Singleton<GameBuildManager>.Instance.IsSteamBeta())
		{
			return true; 
		}
		return SaveSystem.IsSystemUnlocked(saveString);
	}
}
