/*
 * Copies one path's points, raised one unit on y, and draws them as connected line segments among
 * the scene gizmos.
 */
using UnityEngine;

public class PathGizmo : MonoBehaviour
{
    protected Vector2[] listPoints;

    // Use this for initialization
    void Start()
    {
        Vector2[] points = PathManager.GetPathPoints(1030);
        listPoints = new Vector2[points.Length];
        for (int i = 0, l = points.Length; i < l; i++)
        {
            listPoints[i] = points[i] + new Vector2(0, 1);
        }
    }

    void OnDrawGizmos()
    {
        // listPoints stays null until Start runs, and paths with fewer than three points draw
        // nothing.
        if(listPoints != null && listPoints.Length > 2)
        { 
            for (int c = 0; c < listPoints.Length - 1; c++)
            {
                Gizmos.DrawLine(listPoints[c], listPoints[c + 1]);
            }
        }
    }
}
