using UnityEngine;

public class ObjectSystem : MonoBehaviour
{
    /// <summary>
    /// Uniform scale. Without a value a GameObject goes to 0, ready to pop in, and a Transform
    /// goes back to 1.
    /// </summary>
    public static void ReScale(GameObject obj, float scale = 0)
    {
        ReScale(obj.transform, scale);
    }

    public static void ReScale(Transform obj, float scale = 1)
    {
        obj.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Turns obj so its local right (x axis) points at the target, the way the ships and drones
    /// steer.
    /// </summary>
    public static void RotateAt(Transform obj, Transform target)
    {
        RotateAt(obj, target.position);
    }

    public static void RotateAt(Transform obj, Vector3 targetPoint)
    {
        obj.rotation = GetLookRotation(obj.position, targetPoint);
    }

    public static void SnapRotateToTarget(Transform obj, Vector3 targetPosition)
    {
        RotateAt(obj, targetPosition);
    }

    /// <summary>
    /// Called every frame: turns toward the target by at most speed degrees per second.
    /// </summary>
    public static void RotateToTarget(Transform obj, Vector3 targetPosition, float speed)
    {
        obj.rotation = Quaternion.RotateTowards(obj.rotation, GetLookRotation(obj.position, targetPosition), speed * Time.deltaTime);
    }

    /// <summary>
    /// t = 0 is a, t = 1 is b, 0.5 the middle.
    /// </summary>
    public static void SetBetweenTwoPoints(Transform obj, Vector3 a, Vector3 b, float t)
    {
        obj.position = Vector3.Lerp(a, b, t);
    }

    public static void SetOnRandomEdgePos(Transform obj, Transform center, float radius, float extra = 0)
    {
        obj.position = GetRandomEdgePos(center, radius, extra);
    }

    /// <summary>
    /// A random point on the circle of radius around center, pushed outward by a random amount up
    /// to extra.
    /// </summary>
    public static Vector3 GetRandomEdgePos(Transform center, float radius, float extra)
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        float distance = radius + Random.Range(0f, extra);
        return center.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * distance;
    }

    public static Vector2 GetRandomPosInCircle(Vector2 center, float radius)
    {
        return center + Random.insideUnitCircle * radius;
    }

    private static Quaternion GetLookRotation(Vector3 from, Vector3 to)
    {
        Vector3 direction = to - from;
        return Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
    }
}
