/*
 * Exposes inspector-assigned shop show and hide events and a canvas group, with no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.Events;

public class CamTargeting : MonoBehaviour
{
    public UnityEvent ShowShopEvent;
    public UnityEvent HideShopEvent;

    public CanvasGroup canvasGroup;
}
