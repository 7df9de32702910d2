/*
 * Fires rockets from each child of barrels in turn, giving each rocket the player as its target,
 * while the tank is on screen. It also turns the turret toward the player. Init arms it, Stop
 * disarms it, and Attack does nothing. FixedUpdate calls CheckShoot, which is gated by two timers,
 * and Shoot launches one rocket and then picks the next wait: timeRocket between barrels, rate
 * between rounds and turnRate after turnNumber rounds.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Tank_Rocket_Attack : Enemy_Attack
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
        protected Transform barrels;
        [SerializeField]
        protected int idBullet = 8001;
        [SerializeField]
        protected float turnRate = 0.2f;
        [SerializeField]
        protected float rate = 0.04f;
        [SerializeField]
        protected float spd = 30f;
        [SerializeField]
        protected int turnNumber = 3;
        [SerializeField]
        protected float size = 1f;

        [SerializeField]
        protected float delayFirstShot = 2f;
        [SerializeField]
        private float timeRocket = 0.3f;


        /// <summary>
        /// Counts the rounds of barrels completed since the last long pause.
        /// </summary>
        protected int turnCount;
        /// <summary>
        /// Index of the barrels child that fires next; it wraps to 0 after the last child.
        /// </summary>
        private int rocketCount;
        protected GameObject bullet;
        protected BulletStartInfomations bulletStart;
        protected float timeToShot;
        protected float timeTurnShot;
        protected Vector3 bltPosition;

        protected float angle;

        protected int barrelCount;
        protected bool shooting;

        protected bool autoShoot;
        protected Vector3 sizeBullet;

        protected virtual void Awake()
        {
            // Cached once. barrels needs at least one child, because Shoot reads the child at
            // rocketCount.
            barrelCount = barrels.childCount;
            sizeBullet = new Vector3(size, size, 1);
        }

        protected virtual void FixedUpdate()
        {
            if (!autoShoot) return;

            // Fires only within 9.6 units vertically and 5.4 units horizontally of the centre.
            if (Mathf.Abs(transform.position.y) < 9.6f)
            {
                if (Mathf.Abs(transform.position.x) < 5.4f)
                {
                    CheckShoot();
                }
            }
            
        }

        private void Update()
        {
            if (autoShoot && GP_Manager.instance.player != null)
            {
                target = GP_Manager.instance.player.transform.GetChild(0);

                direction = target.position - parentRotate.position;

                // Negated for a target below, because Vector2.Angle gives only 0 to 180.
                angle = Vector2.Angle(direction, Vector2.right);

                if(target.position.y < parentRotate.position.y)
                {
                    angle = -angle;
                }

                angle += offsetAngle;

                rotation.z = Mathf.LerpAngle(rotation.z, angle, lerpAngle * Time.deltaTime);

                parentRotate.eulerAngles = rotation;
            }
        }

        public override void Init()
        {
            autoShoot = true;
            // Restarts from the first barrel and holds the first rocket back for delayFirstShot
            // seconds.
            rocketCount = 0;
            timeToShot = Time.time + delayFirstShot;
        }

        public override void Stop()
        {
            autoShoot = false;
        }

        public override void Attack()
        {

        }

        protected virtual void CheckShoot()
        {
            // Both the long pause between bursts and the short wait between rockets must have
            // passed.
            if (Time.time < timeTurnShot) return;

            if (Time.time < timeToShot) return;

            if (!shooting)
            {
                shooting = true;
                Shoot();
            }
        }

        protected virtual void Shoot()
        {
            if (!disable && GP_Manager.instance.player != null)
            {
                if (!string.IsNullOrEmpty(m_CtrlScript.GetSoundData().sfxShoot))
                {
                    AudioManager.PlaySoundStatic(m_CtrlScript.GetSoundData().sfxShoot);
                }

                bullet = PoolingManager.GetObject(idBullet);

                var blt = bullet.GetComponent<IBullet>();

                if (blt != null)
                {
                    // Each rocket leaves from its barrel child's position, with that child's z
                    // rotation as its heading; Update overwrites the same angle field on the next
                    // frame.
                    angle = barrels.GetChild(rocketCount).eulerAngles.z;
                    bltPosition = barrels.GetChild(rocketCount).position;
                    bltPosition.z = GameLayer.layerBullet;
                    bulletStart = new BulletStartInfomations(m_CtrlScript.TargetLayer, 0, spd, 5f, 1, angle);
                    blt.SetBullet(bulletStart);
                    blt.SetActions(OnBulletCollided, OnBulletDestroyed);

                    // Assumes the pooled bullet also has an IMissile component.
                    bullet.GetComponent<IMissile>().SetTarget(GP_Manager.instance.player.transform, angle);

                    bullet.transform.position = bltPosition;
                    bullet.transform.localScale = sizeBullet;

                    bullet.SetActive(true);
                }

                // Example with 3 barrels and a turnNumber of 3: rockets go timeRocket apart, every
                // third rocket ends a round and waits rate, and after the ninth rocket the
                // turnRate pause starts. With one barrel, every shot ends a round.
                if (rocketCount < barrelCount - 1)
                {
                    rocketCount++;
                    timeToShot = Time.time + timeRocket;
                }
                else
                {
                    rocketCount = 0;
                    timeToShot = Time.time + rate;
                    turnCount++;
                }

            }

            // If the attack is disabled or no player exists, nothing fires and no counter moves,
            // so the next FixedUpdate tries again.
            shooting = false;

            if (turnCount == turnNumber)
            {
                turnCount = 0;
                timeTurnShot = Time.time + turnRate;
            }
        }

        protected void OnBulletDestroyed(GameObject obj, Vector3 pos)
        {
            // Spawns pool object 9001 at the bullet's own position rather than at pos.
            var effect = PoolingManager.GetObject(9001, obj.transform.position);
            effect.SetActive(true);
        }

        protected void OnBulletCollided(GameObject obj, Vector3 pos)
        {
            // Damage goes to the IDamageable on the hit object's parent, so the object that was
            // hit must have a parent.
            var damageable = obj.transform.parent.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.TakeDamage(new Damager(m_CtrlScript.Power), false);
            }
        }
    }
}
