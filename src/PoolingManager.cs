using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One in the Game scene: hands out inactive objects by pool id, reused or made from the prefab,
/// and takes them back.
/// </summary>
public class PoolingManager : MonoBehaviour
{
    private static PoolingManager instance;

    [SerializeField] private List<ObjectPool> prefabs = new List<ObjectPool>();

    private readonly Dictionary<int, Stack<GameObject>> pools = new Dictionary<int, Stack<GameObject>>();

    private void Awake()
    {
        instance = this;
    }

    public static GameObject GetObject(int id)
    {
        if (instance.pools.TryGetValue(id, out var pool) && pool.Count > 0)
        {
            return pool.Pop();
        }
        var prefab = instance.prefabs.Find(p => p.id == id);
        var obj = Instantiate(prefab.gameObject);
        obj.SetActive(false);
        return obj;
    }

    public static GameObject GetObject(int id, Vector3 position)
    {
        var obj = GetObject(id);
        obj.transform.position = position;
        return obj;
    }

    public static void PoolObject(GameObject obj)
    {
        var pooled = obj.GetComponent<ObjectPool>();
        obj.SetActive(false);
        obj.transform.SetParent(null);
        if (!instance.pools.TryGetValue(pooled.id, out var pool))
        {
            instance.pools[pooled.id] = pool = new Stack<GameObject>();
        }
        // The outlooks pool their enemy twice (through the controller and themselves).
        if (!pool.Contains(obj)) pool.Push(obj);
    }
}

/// <summary>
/// The z depths of what the Game scene draws.
/// </summary>
public static class GameLayer
{
    public const float layerPlayer = 5f;
    public const float layerBullet = 4f;
    public const float layerEnemy = 6f;
    public const float layerEnemyLand = 8f;
    public const float layerBoss = 7f;
}
