using UnityEngine;

public static class Utilities
{
    public static void Swap<T>(ref T a, ref T b)
    {
        T t = a;
        a = b;
        b = t;
    }

    /// <summary>
    /// Whether two gravity vectors point the same way, within a small tolerance for rotated axes.
    /// </summary>
    public static bool GravityEqual(Vector2 a, Vector2 b)
    {
        return (a.normalized - b.normalized).sqrMagnitude < 0.01f;
    }

    /// <summary>
    /// Lets the object's body move along the axis only, by freezing its other position coordinate.
    /// </summary>
    public static void LockObjectOnAxis(GameObject obj, GlobalEnums.Axis axis)
    {
        Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
        body.constraints |= axis == GlobalEnums.Axis.Horizontal ? RigidbodyConstraints2D.FreezePositionY : RigidbodyConstraints2D.FreezePositionX;
    }

    /// <summary>
    /// Whether b lies against a on a's side in the direction (axis-aligned): their faces meet along
    /// the direction and they overlap across it.
    /// </summary>
    public static bool DoObjectsTouchInDirection(Collider2D a, Collider2D b, Vector2 direction)
    {
        Bounds ab = a.bounds, bb = b.bounds;
        Vector2 d = direction.normalized;
        float across = Mathf.Abs(d.y) * (Mathf.Min(ab.max.x, bb.max.x) - Mathf.Max(ab.min.x, bb.min.x))
            + Mathf.Abs(d.x) * (Mathf.Min(ab.max.y, bb.max.y) - Mathf.Max(ab.min.y, bb.min.y));
        float gap = Vector2.Dot(bb.center - ab.center, d)
            - (Mathf.Abs(d.x) * (ab.extents.x + bb.extents.x) + Mathf.Abs(d.y) * (ab.extents.y + bb.extents.y));
        return across > 0f && Mathf.Abs(gap) < 0.05f;
    }

    /// <summary>
    /// Whether the circle reaches into the bounds (in x and y).
    /// </summary>
    public static bool DoIntersect(CircleCollider2D circle, Bounds bounds)
    {
        Bounds c = circle.bounds;
        Vector2 closest = new Vector2(Mathf.Clamp(c.center.x, bounds.min.x, bounds.max.x), Mathf.Clamp(c.center.y, bounds.min.y, bounds.max.y));
        return (closest - (Vector2)c.center).sqrMagnitude <= c.extents.x * c.extents.x;
    }

    /// <summary>
    /// A unit vector pointing in a random direction.
    /// </summary>
    public static Vector3 RandomNormalVector()
    {
        return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
    }

    /// <summary>
    /// The name without the "(Clone)" that Instantiate appends.
    /// </summary>
    public static string FixInstantiatedObjectName(string name)
    {
        return name.Replace("(Clone)", string.Empty);
    }
}
