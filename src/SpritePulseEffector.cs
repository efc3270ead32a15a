/*
 * Briefly tints a sprite as a hit flash and restores its earlier color once effectTime passes.
 * StartEffect saves the pre-flash color only when no flash is running, so repeated hits extend the
 * flash without saving a tinted color as the original. FixedUpdate ends the flash when the timer
 * expires, and StopEffect puts the saved color back.
 */
using UnityEngine;

public class SpritePulseEffector : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private bool isEffectRunning;
    [SerializeField] private Color effectColor;
    [SerializeField] private bool useSetEffectColor;
    [SerializeField] private float effectTime = 0.05f;
    private Color currentColor;
    private float effectTimer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // Restores the saved color if the object was disabled in the middle of a flash.
        StopEffect();
    }

    public void StartEffect(Color effectColor)
    {
        // Each hit pushes the end time forward: hits at 1.00 s and 1.03 s with an effectTime of
        // 0.05 s end the flash at 1.08 s.
        effectTimer = Time.time + effectTime;

        if (useSetEffectColor)
        {
            effectColor = this.effectColor;
        }

        // Keeps the sprite's current alpha, so a faded sprite is not made opaque by the flash.
        effectColor.a = spriteRenderer.color.a;

        if (isEffectRunning)
        {
            // During a running flash only the tint is updated; currentColor keeps the pre-flash
            // color.
            if (effectColor != spriteRenderer.color)
            {
                spriteRenderer.color = effectColor;
            }

            return;
        }

        currentColor = spriteRenderer.color;

        spriteRenderer.color = effectColor;

        isEffectRunning = true;
    }

    public void StopEffect()
    {
        if (!isEffectRunning)
        {
            return;
        }

        isEffectRunning = false;

        spriteRenderer.color = currentColor;
    }

    private void FixedUpdate()
    {
        if (!isEffectRunning)
        {
            return;
        }

        if (effectTimer < Time.time)
        {
            StopEffect();
        }

    }
}
