/*
 * Fires volleys of pooled bullets, one per barrel, with at most one volley every shotRate seconds.
 * The static power-up flag on Player_Ingame picks the barrel set and bullet id each frame. Each
 * bullet is placed at its barrel offset, scaled by the object's x scale, and aimed by the barrel
 * angle plus the first child's z rotation. It is then set up and activated. Hits come back to
 * OnBulletCollided, which damages any IDamageable with the damage for the power-up state at that
 * moment.
 */
using UnityEngine;

namespace SpaceShooter.Player
{
    /// <summary>
    /// A firing point: position is an offset added to the ship's position after scaling, without
    /// being rotated with the ship, and angle is added in degrees to the ship's z rotation.
    /// </summary>
    [System.Serializable]
    public class Barrel
    {
        public Vector3 position;
        public float angle;

        public Barrel(Vector3 position, float angle)
        {
            this.position = position;
            this.angle = angle;
        }
    }

    public class Player_Attack_1 : MonoBehaviour
    {
        [SerializeField]
        private float shotRate = 0.4f;

        [SerializeField]
        private float startSpeed = 10;

        [SerializeField]
        private int idBltNormal;

        [SerializeField]
        private int idBltPowerUp;

        [SerializeField]
        private LayerMask targetLayer;

        /// <summary>
        /// Earliest Time.time at which the next volley may fire; it starts at zero, so the first
        /// frame fires.
        /// </summary>
        private float timeToShot;

        private GameObject bulletObject;

        private Vector3 position;

        /// <summary>
        /// Normal volley: four bullets, two high near the centre and two lower at the sides, all
        /// with no extra angle.
        /// </summary>
        protected Barrel[] listBarrels1 = new Barrel[]
            {
                new Barrel(new Vector3(-0.3f, 1.25f), 0),
                new Barrel(new Vector3(0.3f, 1.25f), 0),
                new Barrel(new Vector3(-0.9f, 0.75f), 0),
                new Barrel(new Vector3(0.9f, 0.75f), 0),
            };

        protected Barrel[] listBarrels2 = new Barrel[]
            {
                new Barrel(new Vector3(0, 1.5f), 0),
                new Barrel(new Vector3(0.6f, 1.1f), 0),
                new Barrel(new Vector3(-0.6f, 0.1f), 0),
                new Barrel(new Vector3(1.2f, 0.5f), 0),
                new Barrel(new Vector3(-1.2f, 0.5f), 0),
            };

        protected Barrel[] listBarrels3 = new Barrel[]
            {
                new Barrel(new Vector3(0.3f, 1.4f), 0),
                new Barrel(new Vector3(-0.3f, 1.4f), 0),
                new Barrel(new Vector3(0.9f, 1), 0),
                new Barrel(new Vector3(-0.9f, 1f), 0),
                new Barrel(new Vector3(1.5f, 0.5f), 0),
                new Barrel(new Vector3(-1.5f, 0.5f), 0),
            };

        /// <summary>
        /// Same points as listBarrels3.
        /// </summary>
        protected Barrel[] listBarrels4 = new Barrel[]
            {
                new Barrel(new Vector3(0.3f, 1.4f), 0),
                new Barrel(new Vector3(-0.3f, 1.4f), 0),
                new Barrel(new Vector3(0.9f, 1), 0),
                new Barrel(new Vector3(-0.9f, 1f), 0),
                new Barrel(new Vector3(1.5f, 0.5f), 0),
                new Barrel(new Vector3(-1.5f, 0.5f), 0),
            };

        /// <summary>
        /// The last two entries repeat the outer positions but are turned 10 degrees each way.
        /// </summary>
        protected Barrel[] listBarrels5 = new Barrel[]
            {
                new Barrel(new Vector3(0, 1.5f), 0),
                new Barrel(new Vector3(0.6f, 1.1f), 0),
                new Barrel(new Vector3(-0.6f, 1.1f), 0),
                new Barrel(new Vector3(1.2f, 0.5f), 0),
                new Barrel(new Vector3(-1.2f, 0.5f), 0),
                new Barrel(new Vector3(1.2f, 0.5f), 350),
                new Barrel(new Vector3(-1.2f, 0.5f), 10),
            };

        /// <summary>
        /// Power-up volley: eight bullets in mirrored pairs; an angle near 360 is a small negative
        /// turn, so 359 and 1 spread one degree either side, widening to 354 and 6 for the outer
        /// pair.
        /// </summary>
        protected Barrel[] listBarrels6 = new Barrel[]
            {
                new Barrel(new Vector3(0.3f, 1.5f), 359),
                new Barrel(new Vector3(-0.3f, 1.5f), 1),
                new Barrel(new Vector3(0.6f, 1.2f), 357),
                new Barrel(new Vector3(-0.6f, 1.2f), 3),
                new Barrel(new Vector3(0.9f, 0.5f), 355.5f),
                new Barrel(new Vector3(-0.9f, 0.5f), 4.5f),
                new Barrel(new Vector3(1.2f, 0.1f), 354),
                new Barrel(new Vector3(-1.2f, 0.1f), 6),
            };

        [SerializeField]
        private float damageNormal = 1;

        [SerializeField]
        private float damagePowerUp = 2;

        /// <summary>
        /// The flag is read every frame, so when a power-up ends the next volley already uses the
        /// normal set.
        /// </summary>
        private void Update()
        {
            if (Player_Ingame.IsPowerUp)
            {
                Shoot(ref listBarrels6, idBltPowerUp);
            }
            else
            {
                Shoot(ref listBarrels1, idBltNormal);
            }
        }

        private void Shoot(
            ref Barrel[] listBarrels,
            int idBlt)
        {
            // The whole volley shares one timer. Example: shotRate 0.4 and a volley at t=2.0 make
            // every call before t=2.4 return here.
            if (Time.time < timeToShot)
            {
                return;
            }

            timeToShot = Time.time + shotRate;
            for (int i = 0, count = listBarrels.Length; i < count; i++)
            {
                // One pooled object per barrel; only objects that carry IBulletLinearly get placed
                // and activated.
                bulletObject = PoolingManager.GetObject(idBlt);

                var bulletScript = bulletObject.GetComponent<IBulletLinearly>();
                if (bulletScript != null)
                {

                    // Example: barrel (0.3, 1.25) on a ship at (1, -2) with x scale 2 gives (1.6,
                    // 0.5). The z value is then replaced by the bullet layer depth.
                    position = listBarrels[i].position * transform.localScale.x + transform.position;
                    position.z = GameLayer.layerBullet;
                    bulletObject.transform.position = position;
                    // The first child's z angle carries the ship's turn, so bullets leave along
                    // it.
                    bulletObject.transform.rotation = Quaternion.Euler(
                        0,
                        0,
                        listBarrels[i].angle + transform.GetChild(0).eulerAngles.z);
                    // OnBulletCollided is passed for both callbacks, so either one deals damage.
                    bulletScript.SetBullet(
                        startSpeed,
                        3,
                        targetLayer,
                        OnBulletCollided,
                        OnBulletCollided);

                    // Activated only after position, rotation and setup are done.
                    bulletObject.SetActive(true);
                }
            }
        }

        private void OnBulletDestroyed(
            GameObject obj,
            Vector3 pos)
        {
        }

        /// <summary>
        /// Damage is chosen when the hit happens, so a bullet fired during a power-up that lands
        /// after it ends deals damageNormal.
        /// </summary>
        private void OnBulletCollided(
            GameObject obj,
            Vector3 pos)
        {
            var script = obj.GetComponent<IDamageable>();
            if (script != null)
            {
                script.TakeDamage(new Damager(
                    Player_Ingame.IsPowerUp ?  damagePowerUp : 
                                                damageNormal),
                    false);
            }
        }
    }
}
