using UnityEngine;

public static class MyPhysics2D
{
    /// <summary>
    /// The point len away from the origin at angleDeg degrees.
    /// </summary>
    public static Vector2 GetMultiplePoint(float angleDeg, float len)
    {
        float rad = angleDeg * Mathf.PI / 180;
        return new Vector2(Mathf.Cos(rad) * len, Mathf.Sin(rad) * len);
    }

    /// <summary>
    /// Where the line through a1 and a2 crosses the line through b1 and b2; hit is false when they
    /// are parallel.
    /// </summary>
    public static Vector2 GetIntersectionPointCoordinates(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, out bool hit)
    {
        float det = (b2.x - b1.x) * (a2.y - a1.y) - (b2.y - b1.y) * (a2.x - a1.x);
        if (det == 0)
        {
            hit = false;
            return Vector2.zero;
        }
        float mu = ((a1.x - b1.x) * (a2.y - a1.y) - (a1.y - b1.y) * (a2.x - a1.x)) / det;
        hit = true;
        return new Vector2(b1.x + (b2.x - b1.x) * mu, b1.y + (b2.y - b1.y) * mu);
    }
}

public static class GetPosPlugin
{
    /// <summary>
    /// b moved d further along the direction from a to b.
    /// </summary>
    public static Vector2 GetPosOutAB(Vector2 a, Vector2 b, float d)
    {
        return b + (b - a).normalized * d;
    }
}
