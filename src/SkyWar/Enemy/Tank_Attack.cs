/*
 * Aims a tank turret at the player each frame while the inherited autoShoot flag is on, easing
 * toward the target angle. Init sets the first-shot time and then runs the inherited Init.
 */
namespace SkyWar.Enemy
{
    using UnityEngine;

    public class Tank_Attack : Gun_Attack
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

                // The unsigned 0 to 180 angle is negated for a target below, which gives a signed
                // heading measured from +x.
                angle = Vector2.Angle(direction, Vector2.right);

                if (target.position.y < parentRotate.position.y)
                {
                    angle = -angle;
                }

                angle += offsetAngle;

                // Each frame covers lerpAngle times the frame time of the remaining turn.
                rotation.z = Mathf.LerpAngle(rotation.z, angle, lerpAngle * Time.deltaTime);

                parentRotate.eulerAngles = rotation;
            }
        }

        public override void Init()
        {
            timeToShot = Time.time + delayFirstShot;

            base.Init();
        }

    }
}
