using UnityEngine;

namespace SkyWar.Enemy
{
    /// <summary>
    /// An air enemy's look: dying shows the explosion at the body, waits timeOff, drops its coins
    /// and goes back to the pool.
    /// </summary>
    public class Enemy_AirOutlook : Enemy_Outlook
    {
        [SerializeField] protected float timeOff = 0.3f;

        protected GameObject fxDie;

        public override void DieWhenHitPlayer()
        {
            Die(0f);
        }

        public override void DieWhenZeroHealthPoint()
        {
            Die(0f);
        }

        protected virtual void Die(float timeFx)
        {
            DieEffect(timeFx);
        }

        protected virtual void DieEffect(float delay)
        {
            Transform at = transform.childCount > 0 ? transform.GetChild(0) : transform;
            fxDie = PoolingManager.GetObject(9001, new Vector3(at.position.x, at.position.y, GameLayer.layerBullet));
            fxDie.transform.SetParent(at);
            fxDie.SetActive(true);
            Invoke("Off", delay + timeOff);
        }

        protected virtual void Off()
        {
            BurstItems();
            fxDie.transform.SetParent(null);
            controller.PoolObject();
        }
    }
}
