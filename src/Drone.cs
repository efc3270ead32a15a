/*
 * Defines the data asset for one kind of drone: its sprite, pool prefab type, range category,
 * radar setup, movement tuning and stop distances. A DroneController copies these values in
 * SetDrone. GetDroneRange looks up the range for the RangeType in TurretsDataStore and then
 * applies a percent through CalcPercent. GetDroneTargetPingNewDelay builds a new WaitForSeconds on
 * each call, and the controller keeps that one instance. GetCoreChipsContainer returns null here,
 * and ProjectileDrone overrides it.
 */
using UnityEngine;
using DG.Tweening;

[CreateAssetMenu(fileName = "New Drone", menuName = "ScriptableObjects/Drones/New Basic Drone")]
public class Drone : ScriptableObject
{
    #region String
    [SerializeField] private string droneNameID;
    #endregion

    #region Sprite
    public Sprite droneSprite;
    #endregion

    #region Prefab
    public PrefabTypes dronePrefab;
    #endregion

    #region Enum
    public RangeType droneRange;
    #endregion

    #region Radar
    [Space, Header("Drone Variable")]
    public RadarConfiguration droneRadarConfiguration;

    public AudioClipTypes droneActionAudioType;

    /// <summary>
    /// A drone that is following a target starts its action once it is closer than this distance.
    /// </summary>
    [Space] public float droneActionRange;
    #endregion

    #region Moving Variabe
    [Space, Header("Moving Variable")]
    public float maxMovingSpeed;
    public float acceleration;

    [Space]
    public float maxRotSpeed;
    public float rotAcceleration;
    #endregion

    #region Other Variables
    /// <summary>
    /// Beyond this distance the drone speeds up toward full speed. Within it, the drone eases
    /// toward one fifth of full speed.
    /// </summary>
    [Space] public float slowingDownDis;
    /// <summary>
    /// Seconds between target searches while the drone is waiting to launch.
    /// </summary>
    [Space, SerializeField] private float droneTargetPingDelay = 2.0f;
    /// <summary>
    /// A returning drone counts as docked once it is closer than this distance to its dock point.
    /// </summary>
    public float droneCoreStopDistance = .3f;
    #endregion

    #region Public Methods
    public float GetDroneRange(float percent = 0)
    {
        return UnityEngineSystem.CalcPercent(TurretsDataStore.GetTurretRange(droneRange), percent);
    }

    public string GetDroneTitle() {
        return Singleton<LocalizationSystem>.Instance.GetIDString(droneNameID);
    }

    public WaitForSeconds GetDroneTargetPingNewDelay()
    {
        return new WaitForSeconds(droneTargetPingDelay);
    }

    public virtual ChipsContainer GetCoreChipsContainer()
    {
        return null;
    }
    #endregion
}
