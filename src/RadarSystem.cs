/*
 * Radar built on a CircleCollider2D trigger. It collects the detection transforms of IDetectable
 * objects of one detection type as they enter, and removes them as they exit. After a change it
 * asks a RadarConfiguration to choose a target and hands the result to the registered callbacks.
 * SetRadarSystem must run before any trigger event, because it sets radarTransform and the
 * detection type. Entry updates are throttled to one immediate update plus at most one more per
 * 0.25 s window, while exit updates run at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadarSystem : MonoBehaviour
{
    private List<Transform> targetsList = new List<Transform>();

    [SerializeField]
    private CircleCollider2D radarCollider;

    private DetectionType radarDetectionType;

    private System.Action<Transform> SetTargetAction;

    [SerializeField]
    private RadarConfiguration radarConfiguration;

    private Transform radarTransform;

    /// <summary>
    /// Resets the target list and the callback, so a pooled radar drives no turret of its last use.
    /// </summary>
    public void SetRadarSystem(float radarRange, DetectionType radarDetectionType,
                               System.Action<Transform> SetTargetAction = null,
                               RadarConfiguration radarConfiguration = null, bool addRigidBody = false)
    {
        // A fresh list is used rather than clearing the old one, so any list reference handed out
        // earlier is not changed.
        targetsList = new List<Transform>();
        radarCollider.radius = radarRange;
        radarCollider.enabled = true;
        this.radarDetectionType = radarDetectionType;
        radarTransform = transform;
        radarTransform.localPosition = Vector3.zero;

        // Passing null keeps whichever configuration is already assigned, such as the one set in
        // the inspector.
        if (radarConfiguration != null)
        {
            this.radarConfiguration = radarConfiguration;
        }

        // Passing null clears every callback, including ones added through AddTurretActions.
        if (SetTargetAction != null)
        {
            this.SetTargetAction = SetTargetAction;
        }
        else
        {
            this.SetTargetAction = null;
        }

        // Unity reports trigger contacts only when one of the colliders has a Rigidbody2D. A
        // kinematic body is not moved by forces.
        UpdateRadarRigidbody2D(addRigidBody);
        ObjectSystem.ReScale(radarTransform);
    }

    public void AddTurretActions(System.Action<Transform> SetTargetAction)
    {
        // The delegate is multicast. Adding the same method twice makes it run twice, and each
        // removal takes off one copy.
        this.SetTargetAction += SetTargetAction;
    }

    public void RemoveTurretActions(System.Action<Transform> SetTargetAction)
    {
        this.SetTargetAction -= SetTargetAction;
    }

    public void RescaleRadar(float radarRange)
    {
        radarCollider.radius = radarRange;
    }

    private void UpdateTargetList(List<Transform> targetsList)
    {
        // With no listener the list still gathers targets, but no target is chosen.
        if (SetTargetAction == null)
        {
            return;
        }

        // Removes stale entries from the field list. That list is the same object passed in by
        // every caller here, so the cleanup affects the target search too.
        FilterRadar();

        // No range is passed, so the collider radius is the only limit. The result can be null,
        // for example after the last target exits, and the callbacks receive that null.
        Transform target = radarConfiguration.GetTarget(targetsList, radarTransform.position);
        SetTargetAction(target);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        IDetectable detectable = other.GetComponent<IDetectable>();

        if (detectable == null)
        {
            return;
        }

        if (detectable.IsDetectionType(radarDetectionType))
        {
            // The stored transform comes from GetDetectionTransform and may differ from the
            // collider's own transform. An object that triggers twice is stored twice.
            targetsList.Add(detectable.GetDetectionTransform());

            //Update Radar
            if (!isInvoked)
            {
                isInvoked = true;
                UpdateTargetList(targetsList);

                // CancelInvoke cancels every pending Invoke on this behaviour, and UpdateRadar is
                // the only one started here.
                CancelInvoke();
                Invoke("UpdateRadar", refreshDelay);
            }
            else
            {
                updateRadarAgain = true;
            }
        }
    }

    /// <summary>
    /// True while a throttle window is open, so further entries only set updateRadarAgain.
    /// </summary>
    private bool isInvoked;
    private float refreshDelay = 0.25f;
    private bool updateRadarAgain;

    /// <summary>
    /// Ends the throttle window. Example: an entry at 0 s updates at once, an entry at 0.1 s only
    /// sets the flag, and at 0.25 s one update covers both.
    /// </summary>
    private void UpdateRadar()
    {
        if (updateRadarAgain)
        {
            UpdateTargetList(targetsList);
            updateRadarAgain = false;
        }

        isInvoked = false;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        IDetectable detectable = other.GetComponent<IDetectable>();

        if (detectable == null)
        {
            return;
        }

        if (detectable.IsDetectionType(radarDetectionType))
        {
            // List.Remove drops only the first matching entry, so a doubly stored object leaves
            // one copy behind.
            targetsList.Remove(detectable.GetDetectionTransform());

            //Update Radar
            UpdateTargetList(targetsList);
        }
    }

    /// <summary>
    /// Unlike UpdateTargetList, this does not call FilterRadar. It relies on the configuration's
    /// own filtering to skip null and inactive entries.
    /// </summary>
    public Transform GetTarget(Vector2 pos, RadarConfiguration radarConfiguration, Transform ignoreTarget = null,
                               float range = -1f)
    {
        if (ignoreTarget != null && targetsList.Contains(ignoreTarget))
        {
            // The ignored target is taken out so the configuration cannot choose it. It is then
            // added back at the end of the list, which changes the order later scans see.
            targetsList.Remove(ignoreTarget);
            Transform target = radarConfiguration.GetTarget(targetsList, pos, range);
            targetsList.Add(ignoreTarget);
            return target;
        }

        return radarConfiguration.GetTarget(targetsList, pos, range);
    }

    private void UpdateRadarRigidbody2D(bool addRigidBody)
    {
        Rigidbody2D rigidbody2D = GetComponent<Rigidbody2D>();

        // When a Rigidbody2D already exists, it is kept with its current settings.
        if (addRigidBody)
        {
            if (rigidbody2D == null)
            {
                Rigidbody2D addedRigidbody2D = gameObject.AddComponent<Rigidbody2D>();
                addedRigidbody2D.bodyType = RigidbodyType2D.Kinematic;
            }
        }
        else
        {
            if (rigidbody2D != null)
            {
                // Unity destroys the component at the end of the frame, not immediately.
                Destroy(rigidbody2D);
            }
        }
    }

    private void FilterRadar()
    {
        // Iterating backwards keeps RemoveAt from shifting entries that have not been visited yet.
        // Only the object's own active flag is checked here, so an entry under an inactive parent
        // stays in the list.
        for (int i = targetsList.Count - 1; i >= 0; i--)
        {
            if (targetsList[i] == null)
            {
                targetsList.RemoveAt(i);
            }
            else
            {
                if (!targetsList[i].gameObject.activeSelf)
                {
                    targetsList.RemoveAt(i);
                }
            }
        }
    }
}
