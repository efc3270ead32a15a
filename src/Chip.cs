/*
 * Editor-created asset that pairs a chip type with its sprite and prefab object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Chip", menuName = "ScriptableObjects/Turrets/New Chip")]
public class Chip : ScriptableObject
{
	public Sprite chipSprite;
	public GameObject chipObject;

	public ChipTypes chipType;

}
