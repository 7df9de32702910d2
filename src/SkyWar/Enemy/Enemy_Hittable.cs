/*
 * Keeps the enemy's collider off after each enable until the object comes within |x| < 5.4 and |y|
 * < 9.6. It then turns the collider on once and fires appearEvent. After that the check is skipped
 * until the next enable resets it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SkyWar.Enemy
{
    public class Enemy_Hittable : MonoBehaviour
    {
        [SerializeField] private Collider2D hittableCollider;
        
        bool isHittable;

        [SerializeField] private UnityEvent appearEvent;

        private void OnEnable()
        {
            isHittable = false;
            SetHittable(false);
        }

        private void FixedUpdate()
        {
            if (isHittable) return;
            // Both bounds must hold at once. For example, a point at (6, 0) stays unhittable.
            if (Mathf.Abs(transform.position.y) < 9.6f)
            {
                if (Mathf.Abs(transform.position.x) < 5.4f)
                {
                    isHittable = true;
                    SetHittable(true);
                    if(appearEvent != null) appearEvent.Invoke();
                }
            }
        }

        void SetHittable(bool active)
        {
            hittableCollider.enabled = active;
        }
    }
}
