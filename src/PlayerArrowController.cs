/*
 * Shows a pointer toward a distant target. StartArrow sets the sprite, colours and initial facing.
 * While the target is farther than rangeInRadar, FixedUpdate then turns the arrow toward it and
 * prints the distance, and it hides the visuals when the target is closer. The arrow destroys its
 * own object once the target or player is null or the target object is inactive. The isActivated
 * flag makes ActivateArrow and DisableArrow toggle visibility only on a change.
 */
using TMPro;
using UnityEngine;

public class PlayerArrowController : MonoBehaviour
{
    [SerializeField] SpriteRenderer arrowSpriteRenderer;
    [SerializeField] SpriteRenderer IconSpriteRenderer;
    [SerializeField] TextMeshPro distanceText;

    Transform targetTransform;

    Transform playerTransform;
 
    /// <summary>
    /// Stays false until StartArrow succeeds, so FixedUpdate does nothing for an arrow without a
    /// target.
    /// </summary>
    bool isArrowActive;

    bool isActivated;

    /// <summary>
    /// Distance in world units beyond which the arrow shows; at or inside this range its visuals
    /// are hidden.
    /// </summary>
    float rangeInRadar = 40;
    float arrowAlpha = 0.6f;

    public void StartArrow(Transform targetTransform,Sprite arrowSprite,Color arrowColor)
    {
        // With a null target the arrow is never started, so FixedUpdate keeps returning early.
        if (targetTransform == null)
        {
            return;
        }

        ActivateArrow();

        IconSpriteRenderer.sprite = arrowSprite;

        arrowSpriteRenderer.color = arrowColor;

        // Applied after the colour assignment, which would otherwise replace the alpha with
        // arrowColor's own.
        ImageSystem.Alphalizer(arrowSpriteRenderer, arrowAlpha);

        IconSpriteRenderer.color = arrowColor;

        ImageSystem.Alphalizer(IconSpriteRenderer, arrowAlpha);

        distanceText.color = arrowColor;

        this.targetTransform = targetTransform;

        // Faces the target at once; FixedUpdate then rotates toward it at speed 100.
        ObjectSystem.SnapRotateToTarget(transform, targetTransform.position);

        playerTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();

        isArrowActive = true;
    }

    private void FixedUpdate()
    {
        if (isArrowActive == false)
        {
            return;
        }

        if(targetTransform == null || playerTransform == null)
        {
            Destroy(gameObject);
            return;
        }
        // activeSelf checks only the target's own flag, not whether a parent is inactive.
        if(targetTransform.gameObject.activeSelf == false)
        {
            Destroy(gameObject);
            return;
        }


        float distance = (Vector3.Distance(targetTransform.position, playerTransform.position));

        if (distance > rangeInRadar)
        {
            // The distance is truncated, so 57.9 shows as "57m".
            distanceText.text = ((int)distance).ToString() + "m";

            ObjectSystem.RotateToTarget(transform, targetTransform.position, 100);

            ActivateArrow();
        }
        else
        {
            DisableArrow();
        }
    }

    private void DisableArrow()
    {
        if(isActivated == false)
        {
            return;
        }

        isActivated = false;
        arrowSpriteRenderer.gameObject.SetActive(false);
        IconSpriteRenderer.gameObject.SetActive(false);
        distanceText.gameObject.SetActive(false);
    }

    private void ActivateArrow()
    {
        if(isActivated == true)
        {
            return;
        }
        isActivated = true;
        arrowSpriteRenderer.gameObject.SetActive(true);
        IconSpriteRenderer.gameObject.SetActive(true);
        distanceText.gameObject.SetActive(true);
    }

}
