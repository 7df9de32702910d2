using UnityEngine;

namespace SkyWar.Bullet
{
    /// <summary>
    /// A pooled bullet: what it was fired with, its life and the actions for a hit and an end.
    /// </summary>
    public class Bullet_Controller : MonoBehaviour, IBullet, IRevoke, ILayer
    {
        protected bool actived;
        protected float lifeTime;
        protected BulletStartInfomations startInfo;
        protected BLT_Action destroyed, collided;

        public virtual void SetBullet(BulletStartInfomations startInfo)
        {
            this.startInfo = startInfo;
            actived = true;
            lifeTime = Time.time + startInfo.startLifeTime;
        }

        public void SetActions(BLT_Action collided, BLT_Action destroyed)
        {
            this.collided = collided;
            this.destroyed = destroyed;
        }

        public LayerMask GetTargetLayer()
        {
            return startInfo.targetLayer;
        }

        /// <summary>
        /// Clears the bullet after delay without hitting anything.
        /// </summary>
        public void Revoke(float delay)
        {
            actived = false;
            Invoke("Revoked", delay);
        }

        private void Revoked()
        {
            var fx = PoolingManager.GetObject(9002, transform.position);
            fx.SetActive(true);
            PoolingManager.PoolObject(gameObject);
        }
    }
}
