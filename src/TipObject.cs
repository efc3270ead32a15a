/*
 * Holds one tip as an asset. Its text is found by using the asset's name as a localization ID, and
 * the loading panel plays its video clip when one is set.
 */
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(fileName = "New Tip", menuName = "ScriptableObjects/New Tip")]
public class TipObject : ScriptableObject
{
    public VideoClip tipVideoClip;

    public string GetTipText()
    {
        return Singleton<LocalizationSystem>.Instance.GetIDString(this.name);
    }
}
