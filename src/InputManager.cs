/*
 * Polls keyboard and mouse each frame and routes the presses to gameplay systems. Start caches
 * references to those systems once. Update checks the pause key first, then does nothing unless
 * isEnabled is set. In building mode only the left click is forwarded. Otherwise radar, build,
 * movement, boost and shoot keys are read through InputDataStore each frame, so rebinds apply once
 * its dictionary is regenerated. Building mode is entered through ActivateBuildMode and left only
 * when EndBuildMode is called.
 */
using UnityEngine;

public class InputManager : SceneSingleton<InputManager>
{
    PlayerBuildingManager playerBuildingManager;
    CameraManager cameraManager;
    RewardSystemManager rewardSystemManager;
    PlayerEngineBoostController playerEngineController;
    PlayerMovement playerMovement;


    [Space]
    [SerializeField]
    private bool isController;
    
    [SerializeField]
    private Vector2 mouseScreenPos;
    [Space]
    private bool buildingMode;

    InputDataStore inputDataStore;
    TimeScaleManager timeScaleManager;


    /// <summary>
    /// Gates every input except the pause key.
    /// </summary>
    public bool isEnabled;

    void Start()
    {
        // Looked up once; FindObjectOfType returns null when no such object exists, and Update
        // would then throw on first use.
        playerBuildingManager = FindObjectOfType<PlayerBuildingManager>();
        cameraManager = FindObjectOfType<CameraManager>();
        rewardSystemManager = FindObjectOfType<RewardSystemManager>();
        playerEngineController = FindObjectOfType<PlayerEngineBoostController>();
        playerMovement = FindObjectOfType<PlayerMovement>();
        inputDataStore = Singleton<InputDataStore>.Instance;
        timeScaleManager = Singleton<TimeScaleManager>.Instance;
    }

    void Update()
    {

        // Checked before isEnabled so pausing still works while gameplay input is disabled.
        if (Input.GetKeyDown(InputDataStore.pauseBackKeyCode))
        {
            SceneSingleton<GameManager>.Instance.PauseKeyPressed();
        }

        if (isEnabled)
        {
            if (buildingMode)//building mode
            {
                if (Input.GetMouseButtonDown(0))
                {
                    playerBuildingManager.LeftMouseClick();
                }
            }
            else
            {
                // Radar is hold-to-use: key down switches it on, key up switches it off.
                if (Input.GetKeyDown(inputDataStore.GetKeyCode(InputTypes.Radar)))
                {
                    cameraManager.SetRadarMode(true);
                }
                else if (Input.GetKeyUp(inputDataStore.GetKeyCode(InputTypes.Radar)))
                {
                    cameraManager.SetRadarMode(false);
                }

                if (Input.GetKeyDown(inputDataStore.GetKeyCode(InputTypes.Build)))
                {
                    // Build mode opens only when the camera is not following a target and a reward
                    // is available.
                    if (!buildingMode && !cameraManager.isFollowingTarget && rewardSystemManager.IsRewardAvilable())
                    {
                        ActivateBuildMode();
                    }
                }


                // Each call passes the held state every frame, true while the key is down and
                // false otherwise.
                playerMovement.MoveUpClicked(Input.GetKey(inputDataStore.GetKeyCode(InputTypes.MoveUp)));
                playerMovement.MoveDownClicked(Input.GetKey(inputDataStore.GetKeyCode(InputTypes.MoveDown)));
                playerMovement.MoveLeftClicked(Input.GetKey(inputDataStore.GetKeyCode(InputTypes.MoveLeft)));
                playerMovement.MoveRightClicked(Input.GetKey(inputDataStore.GetKeyCode(InputTypes.MoveRight)));

                // Boost and Shoot pair key-down with key-up, checked independently, so a press and
                // release in the same frame start and stop within that frame.
                if (Input.GetKeyDown(inputDataStore.GetKeyCode(InputTypes.Boost)))
                {
                    playerEngineController.StartUsingEngine();
                }

                if (Input.GetKeyUp(inputDataStore.GetKeyCode(InputTypes.Boost)))
                {
                    playerEngineController.StopUsingEngine();
                }

                if (Input.GetKeyDown(inputDataStore.GetKeyCode(InputTypes.Shoot)))
                {
                    PlayerTurretManager.Instance.ActivateTurret(true);
                }
                if (Input.GetKeyUp(inputDataStore.GetKeyCode(InputTypes.Shoot)))
                {
                    PlayerTurretManager.Instance.ActivateTurret(false);
                }
            }
        }
    }


    public void ActivateBuildMode()
    {
        // The flag is set before GameManager opens build mode, so from the next Update only left
        // clicks are routed.
        buildingMode = true;
        GameManager.Instance.OpenBuildMode();
    }

    public void EndBuildMode()
    {
        // Only clears the flag; no other state set by ActivateBuildMode is undone here.
        buildingMode = false;
    }
}
