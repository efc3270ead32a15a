/*
 * On each enable, gives the SpriteRenderer a sprite drawn at random from spritesList, so reused
 * objects vary.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteRandomSelector : MonoBehaviour
{
    [SerializeField] List<Sprite> spritesList;

    private void OnEnable()
    {
        GetComponent<SpriteRenderer>().sprite = spritesList[Random.Range(0, spritesList.Count)];
    }
}
