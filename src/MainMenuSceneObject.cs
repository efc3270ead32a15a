/*
 * Flies a menu decoration in a straight line. SetObject places it and turns its local right axis
 * toward the end point. Update moves it along that axis using unscaled time. Within 0.5 units of
 * the target, it asks the animator for a replacement and destroys itself.
 */
using UnityEngine;

public class MainMenuSceneObject : MonoBehaviour
{
    [SerializeField]
    float speed = 1f;
    Vector3 endTarget;

    public void SetObject(Vector3 start, Vector3 end)
    {
        transform.position = start;
        this.endTarget = end;
        RotateToTarget(end);
    }

    private void Update()
    {
        transform.Translate(Vector3.right * speed * Time.unscaledDeltaTime);
        if (Vector3.Distance(transform.position, endTarget) < 0.5f)
        {
            SceneSingleton<MainMenuSceneAnimator>.Instance.SpawnAnotherObject();
            Destroy(this.gameObject);
        }
    }

    public void RotateToTarget(Vector3 target)
    {
        Vector3 vectorToTarget = transform.position - target;
        // The vector points from the target to the object, so adding 180 degrees turns local right
        // to face the target. The rotation is about z only, suiting a flat scene.
        Quaternion rotation = Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg + 180, Vector3.forward);
        transform.rotation = rotation;
    }
}
