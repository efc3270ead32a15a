/*
 * Gives a collider object button-like feedback. Entering shows the hand cursor and plays the hover
 * sound, a left press while hovering plays the click sound, and leaving restores the normal
 * cursor.
 */
using UnityEngine;

public class ObjectTriggersController : MonoBehaviour
{
    [SerializeField] AudioClipTypes clickAudioClip = AudioClipTypes.UI_Click; 
    [SerializeField] AudioClipTypes hoverAudioClip = AudioClipTypes.UI_Hover; 

    public void OnMouseEnter()
    {
        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand);
        Singleton<AudioManager>.Instance.PlaySFX(hoverAudioClip);
    }

    private void OnMouseOver()
    {
        // OnMouseOver runs every frame while hovering, so GetKeyDown makes one press give one
        // click sound.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            OnMouseClick();
        }
    }


    public void OnMouseExit()
    {
        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Normal);
    }

    public void OnMouseClick()
    {
        Singleton<AudioManager>.Instance.PlaySFX(clickAudioClip);
    }
}
