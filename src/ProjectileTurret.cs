/*
 * Turret asset that also holds a barrels prefab and the sound type played on each shot.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New ProjectileTurret", menuName = "ScriptableObjects/Turrets/New ProjectileTurret")]
public class ProjectileTurret : Turret
{
    public GameObject turretsBarrels;
    public AudioClipTypes fireAudioClipType;
}
