/*
 * Spawns one wave of pooled enemies. From timeStart seconds after enable, it spawns one entry of
 * idEnemies at most every timeRate seconds, parents it, gives it a waypoint list chosen by its
 * index, and activates it. onSpawnEnemy is raised for each enemy, and onSpawnEnded after the last
 * one when IsLast is set. The seven waypoint lists are filled in the editor: setting convert makes
 * OnDrawGizmos parse the seven text fields into points.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class SpawnEnemies : MonoBehaviour
{
    /// <summary>
    /// Waypoint text for the enemy at index 0, and so on up to listPositions7 for index 6: points
    /// separated by '|', each written as x,y, optionally in parentheses.
    /// </summary>
    [SerializeField]
    private string listPositions1;

    [SerializeField]
    private string listPositions2;

    [SerializeField]
    private string listPositions3;

    [SerializeField]
    private string listPositions4;

    [SerializeField]
    private string listPositions5;

    [SerializeField]
    private string listPositions6;

    [SerializeField]
    private string listPositions7;

    [SerializeField]
    private float timeRate = 0.1f;

    /// <summary>
    /// onSpawnEnded is raised only when this is set.
    /// </summary>
    public bool IsLast;

    public int EnemyCount { get { return idEnemies.Count; } }

    public System.Action onSpawnEnded;

    public System.Action<GameObject> onSpawnEnemy;

    private float timeToSpawn;

    [SerializeField]
    private System.Collections.Generic.List<Vector3> listPoints1 = new System.Collections.Generic.List<Vector3>();

    [SerializeField]
    private System.Collections.Generic.List<Vector3> listPoints2 = new System.Collections.Generic.List<Vector3>();

    [SerializeField]
    private System.Collections.Generic.List<Vector3> listPoints3 = new System.Collections.Generic.List<Vector3>();

    [SerializeField]
    private System.Collections.Generic.List<Vector3> listPoints4 = new System.Collections.Generic.List<Vector3>();

    [SerializeField]
    private System.Collections.Generic.List<Vector3> listPoints5 = new System.Collections.Generic.List<Vector3>();

    [SerializeField]
    private System.Collections.Generic.List<Vector3> listPoints6 = new System.Collections.Generic.List<Vector3>();

    [SerializeField]
    private System.Collections.Generic.List<Vector3> listPoints7 = new System.Collections.Generic.List<Vector3>();

    /// <summary>
    /// Editor trigger: set it and the next gizmo pass parses all seven strings, then clears it.
    /// </summary>
    [SerializeField]
    private bool convert;

    [SerializeField]
    private System.Collections.Generic.List<int> idEnemies = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Index of the next enemy; OnEnable does not reset it, so enabling again does not restart the
    /// wave.
    /// </summary>
    private int eIndex;

    [SerializeField]
    private Transform parentEnemies;

    [SerializeField]
    private float timeStart;

    /// <summary>
    /// Starts at 0, so the first enemy comes as soon as the start delay has passed.
    /// </summary>
    private float timeNext;

    private void OnEnable()
    {
        // The delay counts from each enable.
        timeToSpawn = Time.time + timeStart;
    }

    private void OnDrawGizmos()
    {
        // OnDrawGizmos runs only in the Unity editor, so parsing happens there.
        if (convert)
        {
            convert = false;
            GetListPositions(ref listPositions1, ref listPoints1);
            GetListPositions(ref listPositions2, ref listPoints2);
            GetListPositions(ref listPositions3, ref listPoints3);
            GetListPositions(ref listPositions4, ref listPoints4);
            GetListPositions(ref listPositions5, ref listPoints5);
            GetListPositions(ref listPositions6, ref listPoints6);
            GetListPositions(ref listPositions7, ref listPoints7);
        }
    }

    private void GetListPositions(
        ref string strs,
        ref System.Collections.Generic.List<Vector3> listPoints)
    {
        // The length check skips text such as "()".
        if (!string.IsNullOrEmpty(strs) && strs.Length > 2)
        {
            // Parentheses are stripped: "(1,2)|(3,4)" becomes "1,2|3,4".
            var s = Regex.Replace(strs, @"[()]", string.Empty);
            // A new list replaces the old one, so earlier points are dropped.
            listPoints = new System.Collections.Generic.List<Vector3>();

            var ss = s.Split('|');
            if (ss.Length > 0)
            {
                for (var i = 0; i < ss.Length; i++)
                {
                    // Empty pieces, as from a trailing '|', are skipped.
                    if (!string.IsNullOrEmpty(ss[i]))
                    {
                        var p = ss[i].Split(',');
                        var v = Vector3.zero;
                        // Only the first two numbers are kept; a third is parsed but ignored and z
                        // stays 0, and a piece that is not a number throws FormatException.
                        for (var j = 0; j < p.Length; j++)
                        {
                            // A dot is the decimal separator whatever the machine's locale.
                            var value = float.Parse(p[j], System.Globalization.CultureInfo.InvariantCulture);
                            if (j == 0)
                            {
                                v.x = value;
                            }
                            else if (j == 1)
                            {
                                v.y = value;
                            }
                        }

                        // Each point is doubled: "1.5,-2" becomes (3, -4, 0).
                        listPoints.Add(v * 2);
                    }
                }
            }
        }
        else
        {
            // Text that is empty or no longer than two characters gives an empty list, so that
            // spawn gets no waypoints.
            listPoints = new System.Collections.Generic.List<Vector3>();
        }
    }

    private void Update()
    {
        // Waits out the start delay; at exactly the same instant it still waits.
        if (timeToSpawn >= Time.time)
        {
            return;
        }

        if (eIndex < idEnemies.Count)
        {
            if (timeNext < Time.time)
            {
                var enemySpawned = PoolingManager.GetObject(idEnemies[eIndex]);
                if (onSpawnEnemy != null)
                {
                    // The handler gets the enemy before it is parented, given waypoints or
                    // activated.
                    onSpawnEnemy(enemySpawned);
                }

                // The enemy needs MoveEnemy when its index is 0 to 6; from index 7 on no case
                // matches and no waypoints are set.
                var move = enemySpawned.GetComponent<MoveEnemy>();
                enemySpawned.transform.SetParent(parentEnemies);
                switch (eIndex)
                {
                    case 0:
                        move.waypoints = listPoints1.ToArray();
                        break;
                    case 1:
                        move.waypoints = listPoints2.ToArray();
                        break;
                    case 2:
                        move.waypoints = listPoints3.ToArray();
                        break;
                    case 3:
                        move.waypoints = listPoints4.ToArray();
                        break;
                    case 4:
                        move.waypoints = listPoints5.ToArray();
                        break;
                    case 5:
                        move.waypoints = listPoints6.ToArray();
                        break;
                    case 6:
                        move.waypoints = listPoints7.ToArray();
                        break;
                }

                enemySpawned.SetActive(true);
                eIndex += 1;

                // This runs right after the last spawn, so the event fires once, when the last
                // enemy is activated, not when enemies die.
                if (eIndex == idEnemies.Count)
                {
                    if (IsLast)
                    {
                        if (onSpawnEnded != null)
                        {
                            onSpawnEnded();
                        }
                    }
                }

                // Example: with timeRate 0.1 and an enemy at t=3.0, the next comes on the first
                // frame after t=3.1.
                timeNext = Time.time + timeRate;
            }
        }
    }
}
