/*
 * Runs the main menu's upgrade tree screen. It finds each UpgradeTreeNode in the scene, moves and
 * zooms the menu camera to the tree or to one node, and scales the back button, rarity and meta
 * points panels in and out. Only one node is focused at a time, and focusing is refused until the
 * camera has reached the tree. The Esc handler is swapped at each step so that Esc backs out one
 * level. Unlock bookkeeping counts rewards, fires one-time events through FBPP flags and saves the
 * game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTreeManager : SceneSingleton<UpgradeTreeManager>
{
    [SerializeField] private GameObject backButton;
    [SerializeField] private GameObject RarityObject;
    [SerializeField] private GameObject MetaPointsObject;
    [SerializeField] private Vector3 TreeCamPos;
    
    [Space]
    [Header("LayerMasks")]
    [SerializeField] private LayerMask nodeActiveLayerMask;
    [SerializeField] private LayerMask nodeDeactiveLayerMask;
    
    [SerializeField] private Vector3 zoomInOffset;
    [SerializeField] private float zoomInSize;
    
    /// <summary>
    /// Filled in Start from the scene, and also by GetTreeRewards if that is called first, so it
    /// can be read before Start runs.
    /// </summary>
    private List<UpgradeTreeNode> upgradeTreeNodesList;
    private UpgradeTreeNode currentUpgradeTreeNode;
    private MainMenuCameraManager mainMenuCameraManager;
    private UpgradeTreeDataStore upgradeTreeDataStore;

    private bool isNodeActivated;
    /// <summary>
    /// Stays false while the camera travels to the tree, so CanAvctivateNode refuses node clicks
    /// until the move callback runs.
    /// </summary>
    private bool isTreeActivated;
    
    /// <summary>
    /// Both values count rewards across all nodes, not nodes; TreeNodeUnlocked compares them to
    /// fire the half and full milestones.
    /// </summary>
    private int TreeNodesCount;
    private int TreeNodesUnlockedCount;

    private void Start()
    {
        upgradeTreeNodesList = FindObjectsOfType<UpgradeTreeNode>().ToList();
        mainMenuCameraManager = SceneSingleton<MainMenuCameraManager>.Instance;
        upgradeTreeDataStore = Singleton<UpgradeTreeDataStore>.Instance;

        CountTreeNodes();
    }

    private void Update()
    {
        // A right click backs out of a focused node at any time, the same as Esc does while a node
        // is open.
        if (Input.GetMouseButtonDown(1))
        {
            BackNode();
        }
    }

    public void ShowTree()
    {
        SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(DeActivateTree);
        
        PlayerPrefs.SetInt("GoToLab",0);
        
        // Set false before the move and true only inside the callback passed to SetCamTargetPos,
        // after the panels start scaling in.
        isTreeActivated = false;
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetPos(TreeCamPos, () =>
        {
            ActivateTree();
            isTreeActivated = true;
        });
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetZoom(-1);
    }

    private void ActivateTree()
    {
        backButton.GetComponent<Button>().interactable = true;
        
        // Killing running tweens first lets the new scale start from 0 even if a hide tween is
        // still playing.
        TweenController.KillTweens(backButton.transform);
        TweenController.ScaleV3(backButton.transform, 0f, 1f, TweenDuration.Super_Short);
        
        TweenController.KillTweens(RarityObject.transform);
        TweenController.ScaleV3(RarityObject.transform, 0f, 1f, TweenDuration.Super_Short);
        
        TweenController.KillTweens(MetaPointsObject.transform);
        TweenController.ScaleV3(MetaPointsObject.transform, 0f, 1f, TweenDuration.Super_Short);
    }

    public void DeActivateTree()
    {
        // Clears the Esc handler that ShowTree or DeactivateNode set.
        SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(null);
        backButton.GetComponent<Button>().interactable = false;
        
        isTreeActivated = false;
        
        TweenController.KillTweens(backButton.transform);
        TweenController.ScaleV3(backButton.transform, 1f, 0f, TweenDuration.Super_Short);
        
        TweenController.KillTweens(RarityObject.transform);
        TweenController.ScaleV3(RarityObject.transform, 1f, 0f, TweenDuration.Super_Short);
        
        TweenController.KillTweens(MetaPointsObject.transform);
        // Only the last panel's tween gets the callback, so the main menu is shown once, after
        // this shrink finishes.
        TweenController.ScaleV3(MetaPointsObject.transform, 1f, 0f, TweenDuration.Super_Short, true, () =>
        {
            SceneSingleton<MainMenuManager>.Instance.ShowMainMenu();
        });
    }

    /// <summary>
    /// Hands the close to the focused node and drops the reference; with no focused node, a right
    /// click or Esc does nothing.
    /// </summary>
    private void BackNode()
    {
        if (currentUpgradeTreeNode != null)
        {
            currentUpgradeTreeNode.DeactivateNode();
            currentUpgradeTreeNode = null;
        }
    }

    public bool CanAvctivateNode()
    {
        return !isNodeActivated && isTreeActivated;
    }

    /// <summary>
    /// Focuses one node: Esc now backs out of the node, every other node is hidden, the back button
    /// shrinks, and the camera moves to the node plus zoomInOffset at zoomInSize with the active
    /// layer mask.
    /// </summary>
    public void ActivateNode(UpgradeTreeNode upgradeTreeNode)
    {
        SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(BackNode);
        
        currentUpgradeTreeNode = upgradeTreeNode;
        isNodeActivated = true;

        HideAllNodes(upgradeTreeNode);
        
        TweenController.KillTweens(backButton.transform);
        TweenController.ScaleV3(backButton.transform, 1f, 0f, TweenDuration.Very_Short);
        
        mainMenuCameraManager.SetCamTargetPos(GetZoomPos(upgradeTreeNode.transform), null);
        mainMenuCameraManager.SetCamTargetZoom(zoomInSize);
        mainMenuCameraManager.SetCamMask(nodeActiveLayerMask);
    }

    /// <summary>
    /// Reverses ActivateNode: Esc leaves the tree again, all nodes reappear, the camera returns to
    /// TreeCamPos and the back button grows back.
    /// </summary>
    public void DeactivateNode()
    {
        SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(DeActivateTree);
        
        currentUpgradeTreeNode = null;
        isNodeActivated = false;
        ShowAllNodes();
        
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetPos(TreeCamPos, null);
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetZoom(-1);

        TweenController.KillTweens(backButton.transform);
        TweenController.ScaleV3(backButton.transform, 0f, 1f, TweenDuration.Very_Short);
        
        mainMenuCameraManager.SetCamMask(nodeDeactiveLayerMask);
    }

    private void ShowAllNodes()
    {
        foreach (var upgradeTreeNode in upgradeTreeNodesList)
        {
            upgradeTreeNode.ShowNode();
        }
    }

    /// <summary>
    /// The passed node is skipped so that it stays visible while focused.
    /// </summary>
    private void HideAllNodes(UpgradeTreeNode upgradeTreeNode)
    {
        foreach (var node in upgradeTreeNodesList)
        {
            if (node != upgradeTreeNode)
            {
                node.HideNode();
            }
        }
    }

    private Vector3 GetZoomPos(Transform transform)
    {
        return transform.position + zoomInOffset;
    }

    public int GetTreeNodesUnlockedCount()
    {
        return TreeNodesUnlockedCount;
    }
    
    /// <summary>
    /// Recounted only in Start; after that, TreeNodeUnlocked keeps TreeNodesUnlockedCount current
    /// by incrementing it.
    /// </summary>
    private void CountTreeNodes()
    {
        TreeNodesCount = 0;
        TreeNodesUnlockedCount = 0;
        
        foreach (var node in upgradeTreeNodesList)
        {
            TreeNodesCount += node.GetNodeRewardsList().Count;
            foreach (var reward in node.GetNodeRewardsList())
            {
                if (reward.IsRewardUnlocked())
                {
                    TreeNodesUnlockedCount++;
                }
            }
        }
    }

    /// <summary>
    /// Builds one flat list node by node, reversing each node's rewards on a copy so the node's own
    /// list is left as is; rewards [a, b, c] are appended as c, b, a.
    /// </summary>
    public List<Reward> GetTreeRewards()
    {
        if (upgradeTreeNodesList == null)
        {
            upgradeTreeNodesList = FindObjectsOfType<UpgradeTreeNode>().ToList();
        }
        
        var list = new List<Reward>();

        foreach (var node in upgradeTreeNodesList)
        {
            var nodeRewards = new List<Reward>(node.GetNodeRewardsList());
            nodeRewards.Reverse();
            list.AddRange(nodeRewards);
        }

        return list;
    }

    /// <summary>
    /// Called per newly unlocked reward: it bumps the count and then checks milestones. The half,
    /// full and first-node events each sit behind an FBPP flag, so they fire once. The rarity
    /// achievements have no flag and are requested again on every later call once that rarity is
    /// unlocked on all nodes. The game is saved last.
    /// </summary>
    public void TreeNodeUnlocked()
    {
        TreeNodesUnlockedCount++;

        if (FBPP.GetInt("HalfTreeUnlocked", 0) == 0)
        {
            // Integer division rounds the half down, so with 7 rewards the threshold is 3. With no
            // rewards at all, both the half and full checks pass on the first call.
            if (TreeNodesUnlockedCount >= (TreeNodesCount / 2))
            {
                GameAchievementsManager.Instance?.Complete_LabHalfUnlocked();
                
                if (AnalyticsManager.Instance != null)
                {
                    AnalyticsManager.Instance.CallLabHalfUnlockedEvent();
                }
                
                FBPP.SetInt("HalfTreeUnlocked",1);
            }
        }
        
        if (FBPP.GetInt("FullTreeUnlocked", 0) == 0)
        {
            if (TreeNodesUnlockedCount >= (TreeNodesCount))
            {
                GameAchievementsManager.Instance?.Complete_LabFullUnlocked();

                if (AnalyticsManager.Instance != null)
                {
                    AnalyticsManager.Instance.CallLabFullyUnlockedEvent();
                }
                
                FBPP.SetInt("FullTreeUnlocked",1);
            }
        }

        if (FBPP.GetInt("FirstNodeTreeUnlocked", 0) == 0)
        {
            if (IsFirstNodesUnlocked())
            {
                if (AnalyticsManager.Instance != null)
                {
                    AnalyticsManager.Instance.CallLabFirstNodeUnlockedEvent();
                }
                
                FBPP.SetInt("FirstNodeTreeUnlocked",1);
            }
        }
        
        if (IsRarityUnlocked(RarityTypes.Common))
        {
            GameAchievementsManager.Instance?.Complete_LabCommonUnlocked();
        }
        if (IsRarityUnlocked(RarityTypes.Rare))
        {
            GameAchievementsManager.Instance?.Complete_LabRareUnlocked();
        }
        if (IsRarityUnlocked(RarityTypes.Epic))
        {
            GameAchievementsManager.Instance?.Complete_LabEpicUnlocked();
        }
        if (IsRarityUnlocked(RarityTypes.Legendery))
        {
            GameAchievementsManager.Instance?.Complete_LabLegendaryUnlocked();
        }
        
        SaveSystem.SaveGame();
    }

    /// <summary>
    /// True only when every node reports its first node unlocked; an empty list also yields true.
    /// </summary>
    private bool IsFirstNodesUnlocked()
    {
        foreach (var node in upgradeTreeNodesList)
        {
            if (node.IsFirstNodeUnlocked() == false)
            {
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Uses the same all-nodes rule as IsFirstNodesUnlocked, applied to one rarity.
    /// </summary>
    private bool IsRarityUnlocked(RarityTypes rarityType)
    {
        foreach (var node in upgradeTreeNodesList)
        {
            if (node.IsRarityUnlocked(rarityType) == false)
            {
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Sums GetTotalNodePrice over all nodes and prints the total to the Unity console.
    /// </summary>
    private void PrintTotalTreePrice()
    {
        var totalPrice = 0;
        foreach (var node in upgradeTreeNodesList)
        {
            totalPrice += node.GetTotalNodePrice();
        }
        
        print(totalPrice);
    }
}
