/*
 * Lights a row of arrow sprites one at a time in an endless loop. Each arrow fades to full alpha
 * and back to 0.25, and the completion callback moves to the next arrow, wrapping at the end. The
 * loop starts on enable and is stopped by killing the tweens on disable.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovementArrowsController : MonoBehaviour
{
    [SerializeField] private TweenDuration tweenDuration = TweenDuration.Very_Short;

    [SerializeField] private List<SpriteRenderer> arrowsObjects = new List<SpriteRenderer>();

    private int arrowsIndex = 0;

    private void OnEnable()
    {
        // Restarting from the first arrow with all arrows dimmed makes each enable begin the same
        // way.
        arrowsIndex = 0;

        foreach (SpriteRenderer sr in arrowsObjects)
        {
            ImageSystem.Alphalizer(sr, .25f);
        }

        PlayNextArrow();
    }

    private void PlayNextArrow()
    {
        ImageSystem.Alphalizer(arrowsObjects[arrowsIndex], .25f);

        // The completion callback dims this arrow, advances the index with wraparound, and starts
        // the next one. This chain is what keeps the loop going.
        ImageSystem.Alphalizer(arrowsObjects[arrowsIndex], 1, tweenDuration, false, () =>
        {
            ImageSystem.Alphalizer(arrowsObjects[arrowsIndex], .25f, tweenDuration);

            arrowsIndex++;

            if (arrowsIndex >= arrowsObjects.Count)
                arrowsIndex = 0;

            PlayNextArrow();
        });
    }

    private void OnDisable()
    {
        foreach (SpriteRenderer sr in arrowsObjects)
        {
            // Killing the tweens drops their completion callbacks, which ends the PlayNextArrow
            // chain.
            TweenController.KillTweens(sr.transform);
        }
    }
}
