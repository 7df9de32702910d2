/*
 * Fires one pooled bullet every rate seconds, on the fixed update, while shooting is on and not
 * disabled. Bullets leave from the barrel, or from the turret itself when there is no barrel. Each
 * bullet gets m_CtrlScript's target layer, speed spd, a 5 s life and the barrel's z angle. Its hit
 * damages the parent of the struck collider by m_CtrlScript's power.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    /// <summary>
    /// A turret: while autoShoot it fires an enemy bullet along its barrel every rate seconds,
    /// from timeToShot on.
    /// </summary>
    public class Gun_Attack : Enemy_Attack
    {
        [SerializeField] private int idBullet = 8002;
        [SerializeField] private Transform barrel;
        [SerializeField] private float rate = 1f;
        [SerializeField] private float spd = 6f;

        protected bool autoShoot;
        protected float angle;
        protected float timeToShot;

        public override void Init()
        {
            autoShoot = false;
            // A shot still scheduled in the future is kept; otherwise the turret may fire on its
            // next fixed step.
            timeToShot = Mathf.Max(timeToShot, Time.time);
        }

        public override void Attack()
        {
            autoShoot = true;
        }

        public override void Stop()
        {
            autoShoot = false;
        }

        private void FixedUpdate()
        {
            if (!autoShoot || disable || Time.time < timeToShot) return;
            // For example, rate 1 and a shot at 2.0 s allow the next shot from 3.0 s, on the first
            // fixed step after that.
            timeToShot = Time.time + rate;
            var from = barrel != null ? barrel : transform;
            var bullet = PoolingManager.GetObject(idBullet, new Vector3(from.position.x, from.position.y, GameLayer.layerBullet));
            var shot = bullet.GetComponent<IBullet>();
            shot.SetBullet(new BulletStartInfomations(m_CtrlScript.TargetLayer, 0, spd, 5, 1, from.eulerAngles.z));
            shot.SetActions(OnBulletCollided, null);
            bullet.SetActive(true);
        }

        private void OnBulletCollided(GameObject obj, Vector3 pos)
        {
            var target = obj.transform.parent != null ? obj.transform.parent.GetComponent<IDamageable>() : null;
            if (target != null) target.TakeDamage(new Damager(m_CtrlScript.Power), false);
        }
    }
}
