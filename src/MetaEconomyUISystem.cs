/*
 * Writes the meta point balance into every listed text. While enabled it listens to OnMetaChange.
 * On enable it also pushes the current value at once, so the texts are correct before any change
 * happens.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MetaEconomyUISystem : MonoBehaviour
{
    #region Variable
    [SerializeField] private List<TextMeshProUGUI> metaTextsList;
    #endregion

    private void OnEnable()
    {
        Singleton<MetaEconomySystem>.Instance.OnMetaChange += OnMetaChange;
        OnMetaChange(Singleton<MetaEconomySystem>.Instance.GetCurrentMetaPoints());
    }

    private void OnDisable()
    {
        Singleton<MetaEconomySystem>.Instance.OnMetaChange -= OnMetaChange;
    }

    private void OnMetaChange(int metaPoints)
    {
        foreach (TextMeshProUGUI textMesh in metaTextsList)
        {
            textMesh.text = metaPoints.ToString();
        }
    }
}
