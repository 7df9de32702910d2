/*
 * Turns a homing bullet toward its target each frame, then lets the straight-line base class move
 * it along the new angle. While the target is missing or inactive, the missile keeps its last
 * heading.
 */
using UnityEngine;

namespace SkyWar.Bullet
{
    /// <summary>
    /// A homing missile: it starts at its angle and turns toward its target while the target is
    /// active.
    /// </summary>
    public class Bullet_Missile : Bullet_Linearly, IMissile
    {
        [SerializeField] private float turnRate = 90f;

        private Transform target;

        public void SetTarget(Transform target, float angle)
        {
            this.target = target;
            startInfo.startRotation = angle;
            transform.eulerAngles = new Vector3(0, 0, angle);
        }

        protected override void Update()
        {
            if (actived && !stop && target != null && target.gameObject.activeInHierarchy)
            {
                Vector2 direction = target.position - transform.position;
                float toTarget = Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI - 90;
                // LerpAngle with t = 1 wraps the difference to the short way round. For example,
                // from 170 toward -170 it gives +20, so the missile turns on through 180 rather
                // than back through 0, at most turnRate degrees a second.
                startInfo.startRotation = Mathf.MoveTowards(startInfo.startRotation,
                    startInfo.startRotation + Mathf.LerpAngle(0, toTarget - startInfo.startRotation, 1), turnRate * Time.deltaTime);
                transform.eulerAngles = new Vector3(0, 0, startInfo.startRotation);
            }
            base.Update();
        }
    }
}
