using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PathData
{
    public int id;
    public Vector2[] points;
}

/// <summary>
/// The enemies' paths, in the play area's coordinates.
/// </summary>
public class PathDatas : ScriptableObject
{
    public List<PathData> paths = new List<PathData>();
}

public static class PathManager
{
    private static PathDatas datas;

    /// <summary>
    /// The points of path id, loaded once from Resources/Datas/Paths.
    /// </summary>
    public static Vector2[] GetPathPoints(int id)
    {
        if (datas == null)
        {
            datas = Resources.Load<PathDatas>("Datas/Paths");
        }
        var path = datas.paths.Find(p => p.id == id);
        return path != null ? path.points : new Vector2[0];
    }
}
