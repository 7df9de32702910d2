using Observer;
using UnityEngine;

/// <summary>
/// Moves its enemy through the waypoints SpawnEnemies gives it, in its parent's space. Past the
/// last one the enemy has left the screen: a miss, and back to the pool.
/// </summary>
public class MoveEnemy : MonoBehaviour
{
    public Vector3[] waypoints;

    [SerializeField] private float speed = 4f;

    private int index;

    private void OnEnable()
    {
        index = 0;
        if (waypoints != null && waypoints.Length > 0)
        {
            transform.localPosition = waypoints[0];
        }
    }

    private void Update()
    {
        if (waypoints == null) return;
        if (index >= waypoints.Length)
        {
            IAlive alive = GetComponent<IAlive>();
            if (alive == null || alive.IsAlive())
            {
                this.PostEvent(EventID.OnEnemyMiss, GetComponent<Sub_Object>().GetID());
            }
            PoolingManager.PoolObject(gameObject);
            return;
        }
        Vector3 target = waypoints[index];
        target.z = transform.localPosition.z;
        Vector3 next = Vector2.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
        next.z = target.z;
        transform.localPosition = next;
        if (transform.localPosition == target) index++;
    }
}
