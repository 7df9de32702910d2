/*
 * Fires homing rockets from a pooled bullet type at the player. Once Attack sets the auto-shoot
 * flag, FixedUpdate steps a timed state machine: it fires one rocket per barrel child in turn,
 * groups those shots into volleys, and pauses longer after a set number of volleys. Meanwhile
 * Update turns a pivot toward the player. Init must run first so the first-shot delay counts from
 * that moment, and the rockets report back through the hit and destroy handlers below.
 */
using UnityEngine;
namespace SkyWar.Enemy
{
    public class Gun_Rocket_Attack : Enemy_Attack
    {
        [SerializeField] protected int idBullet = 8001;
        [SerializeField] protected Transform barrels;
        /// <summary>
        /// Timing is in seconds: barrelRateShot spaces shots within a volley, rate spaces volleys,
        /// and turnRate is the extra pause after every turnNumber volleys.
        /// </summary>
        [SerializeField] protected float turnRate = 0.2f;
        [SerializeField] protected float rate = 0.04f;
        [SerializeField] protected float barrelRateShot = 0.1f;
        [SerializeField] protected float spd = 30f;
        [SerializeField] protected int turnNumber = 3;
        [SerializeField] protected float size = 1f;

        [SerializeField] protected float delayFirstShot = 2f;

        protected int turnCount;

        protected GameObject bullet;
        protected BulletStartInfomations bulletStart;

        protected float timeToShot;
        protected float timeTurnShot;
        protected float timeBarrel;

        protected Vector3 bltPosition;

        #region Rotate
        [Header("Rotate")]
        [SerializeField] Transform parentRotate;
        [SerializeField, Space] float offsetAngle;
        [Range(0, 30), SerializeField] float lerpAngle;

        private Transform target;
        protected float angle;

        private Vector3 rotation;
        private Vector2 direction;

        #endregion
        #region Attack
        [SerializeField] float angleRdn = 20f;
        #endregion

        #region Variables

        protected int barrelCount;
        protected bool autoShoot;

        int countBlt;
        protected Vector3 sizeBullet;

        [SerializeField]
        bool isRndAngle;
        #endregion
        protected virtual void Awake()
        {
            // Every child of barrels is a muzzle, so the child count is the number of shots per
            // volley.
            barrelCount = this.barrels.childCount;
            sizeBullet = new Vector3(size, size, 1);
        }

        protected virtual void FixedUpdate()
        {
            if (!autoShoot) return;
            this.CheckShoot();
        }

        private void Update()
        {
            if (autoShoot && GP_Manager.instance.player != null && parentRotate != null)
            {
                target = GP_Manager.instance.player.transform.GetChild(0);
                direction = target.position - parentRotate.position;
                // Vector2.Angle is unsigned (0 to 180), so the sign comes from the vertical
                // position: a target straight below gives 90, flipped to -90, before offsetAngle
                // is added.
                angle = Vector2.Angle(direction, Vector2.right);
                if (target.position.y < parentRotate.position.y) angle = -angle;
                angle += offsetAngle;
                // LerpAngle takes the short way around the circle; with lerpAngle 10 and a 0.02 s
                // frame, the pivot covers a fifth of the remaining gap each frame.
                rotation.z = Mathf.LerpAngle(rotation.z, angle, lerpAngle * Time.deltaTime);
                parentRotate.eulerAngles = rotation;
            }
        }

        #region Override Function
        public override void Init()
        {
            // turnCount and timeTurnShot are not reset here, so a restart can resume partway
            // through a group of volleys.
            this.timeToShot = Time.time + delayFirstShot;
            this.countBlt = 0;
        }

        public override void Stop()
        {
            autoShoot = false;
        }

        public override void Attack()
        {
            autoShoot = true;
        }
        #endregion

        #region Function
        protected virtual void CheckShoot()
        {
            // Both gates must be open: timeTurnShot holds the long pause between groups, and
            // timeToShot holds the short gap between volleys and the first-shot delay.
            if (Time.time < this.timeTurnShot) return;
            if (Time.time < this.timeToShot) return;
            this.Shoot();
        }

        protected virtual void Shoot()
        {
            if (Time.time < this.timeBarrel) return;
            // Example with three barrels and the defaults: shots at t, t+0.1 and t+0.2, wrap-up at
            // t+0.3, then the next volley from t+0.34; after the third volley the wait is 0.2 s
            // instead. With no barrel children, every eligible call counts as a finished volley.
            if (countBlt >= barrelCount)
            {
                turnCount++;
                countBlt = 0;
                timeToShot = Time.time + rate;
                if (turnCount == turnNumber)
                {
                    turnCount = 0;
                    this.timeTurnShot = Time.time + turnRate;
                }
            }
            else
            {
                this.timeBarrel = Time.time + barrelRateShot;
                if (!disable && GP_Manager.instance.player != null)
                {
                    if (!string.IsNullOrEmpty(m_CtrlScript.GetSoundData().sfxShoot))
                    {
                        AudioManager.PlaySoundStatic(m_CtrlScript.GetSoundData().sfxShoot);
                    }

                    bullet = PoolingManager.GetObject(idBullet);
                    IBullet blt = bullet.GetComponent<IBullet>();
                    if (blt != null)
                    {
                        // Each rocket takes the world z rotation of its barrel, so barrel
                        // orientation sets the launch direction.
                        this.angle = this.barrels.GetChild(countBlt).eulerAngles.z;
                        if (isRndAngle)
                        {
                            // Float Random.Range can return either end, so the spread reaches up
                            // to angleRdn degrees each side.
                            this.angle += Random.Range(-angleRdn, angleRdn);
                        }
                        this.bltPosition = this.barrels.GetChild(countBlt).position;
                        this.bltPosition.z = GameLayer.layerBullet;
                        this.bulletStart = new BulletStartInfomations(this.m_CtrlScript.TargetLayer, 0, this.spd, 5, 1, this.angle);

                        blt.SetBullet(this.bulletStart);
                        blt.SetActions(OnBulletCollided, OnBulletDestroyed);
                        // The pooled bullet must also carry IMissile, since it is used without a
                        // null check.
                        bullet.GetComponent<IMissile>().SetTarget(GP_Manager.instance.player.transform, this.angle);

                        // Position and scale are applied before activation, so the rocket appears
                        // at the muzzle already at its set size.
                        bullet.transform.position = this.bltPosition;
                        bullet.transform.localScale = this.sizeBullet;
                        bullet.SetActive(true);
                    }
                }
                // The barrel index still advances while disabled or with no player, so volley
                // timing keeps running without spawning rockets.
                countBlt++;
            }

        }
        #endregion

        #region Destroy
        protected void OnBulletDestroyed(GameObject obj, Vector3 pos)
        {
            var effect = PoolingManager.GetObject(9001, obj.transform.position);
            effect.SetActive(true);
        }

        protected void OnBulletCollided(GameObject obj, Vector3 pos)
        {
            // The damage receiver is looked up on the parent of the hit object, so the collider
            // must sit on a child of the damageable object.
            IDamageable damageable = obj.transform.parent.GetComponent<IDamageable>();
            if (damageable != null)
            {
                // Damage equals the controller's Power at the moment of the hit.
                damageable.TakeDamage(new Damager(this.m_CtrlScript.Power), false);
            }
        }
        #endregion
    }
}
