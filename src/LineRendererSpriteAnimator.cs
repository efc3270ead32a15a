/*
 * Cycles the line renderer's main texture through spritesList, advancing one frame every
 * changeRate seconds and wrapping back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineRendererSpriteAnimator : MonoBehaviour
{
    private LineRenderer lineRenderer;
    [SerializeField] private List<Texture> spritesList;
    [SerializeField] private float changeRate = 0.5f;
    private int spriteIndex;
    private float timer;

    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        timer = Time.time + changeRate;
    }

    private void Update()
    {
        if (timer < Time.time)
        {
            // The first swap shows index 1; index 0 appears again only after wrapping.
            spriteIndex ++;
            if (spriteIndex >= spritesList.Count)
            {
                spriteIndex = 0;
            }
            // Accessing material gives this renderer its own material instance, so other lines
            // using the same material are unaffected.
            lineRenderer.material.SetTexture("_MainTex", spritesList[spriteIndex]);
            timer = Time.time + changeRate;
        }

    }
}
