/*
 * Turns a turret toward the player's first child each frame once shooting is on, and eases the
 * angle instead of snapping to it. Attack only raises the inherited autoShoot flag, and Init sets
 * the first shot delayFirstShot seconds ahead.
 */
namespace SkyWar.Enemy
{
    using UnityEngine;

    public class Spider_Attack : Gun_Attack
    {
        [SerializeField]
        [Header("Rotate")]
        private Transform parentRotate;

        [SerializeField, Space]
        private float offsetAngle;

        [SerializeField, Range(0, 30)]
        private float lerpAngle;

        private Transform target;
        private Vector3 rotation;
        private Vector2 direction;

        [SerializeField]
        protected float delayFirstShot = 2f;

        private void Update()
        {
            if (autoShoot && GP_Manager.instance.player != null)
            {
                target = GP_Manager.instance.player.transform.GetChild(0);

                direction = target.position - parentRotate.position;

                // Vector2.Angle is unsigned, from 0 to 180, so a target below is negated: a target
                // straight below gives 90, which becomes -90.
                angle = Vector2.Angle(direction, Vector2.right);

                if (target.position.y < parentRotate.position.y)
                {
                    angle = -angle;
                }

                angle += offsetAngle;

                // Covers lerpAngle times the frame time of the remaining turn: at 10 and 0.02 s,
                // that is 20% per frame.
                rotation.z = Mathf.LerpAngle(rotation.z, angle, lerpAngle * Time.deltaTime);

                parentRotate.eulerAngles = rotation;
            }
        }

        public override void Init()
        {
            timeToShot = Time.time + delayFirstShot;
        }

        public override void Attack()
        {
            autoShoot = true;
        }
    }
}
