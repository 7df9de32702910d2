/*
 * Handles a tank's death visuals. Both death routes spawn a pooled explosion at the first child. A
 * wreck can also be left parented to the map so it scrolls with the ground. After that, items
 * burst, the tank goes back to the pool and the controller is told.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Tank_Outlook : Enemy_Outlook
    {
        [SerializeField]
        private int idDestroyFx = -1;

        protected GameObject fxDie;
        protected GameObject fxDestroyed;

        public override void Init()
        {
            base.Init();
        }

        public override void DieWhenHitPlayer()
        {
            Die(0f);
        }

        public override void DieWhenZeroHealthPoint()
        {
            Die(0f);
        }

        private void Die(float timeFx)
        {
            DieEffect(timeFx);
        }

        protected void DieEffect(float delay)
        {
            fxDie = PoolingManager.GetObject(9001, transform.GetChild(0).position);
            fxDie.SetActive(true);

            // A wreck needs a pool id other than -1 and a map to hang it on, and it copies the
            // first child's scale and rotation.
            if(idDestroyFx != -1 && MapController.instance != null)
            {
                fxDestroyed = PoolingManager.GetObject(idDestroyFx, transform.GetChild(0).position);
                fxDestroyed.transform.localScale = transform.GetChild(0).localScale;
                fxDestroyed.transform.eulerAngles = transform.GetChild(0).eulerAngles;
                fxDestroyed.transform.SetParent(MapController.instance.transform);

                fxDestroyed.SetActive(true);
            }

            // Off is scheduled by name after delay seconds instead of being called here.
            Invoke("Off", delay);
        }

        protected void Off()
        {
            BurstItems();

            PoolingManager.PoolObject(gameObject);

            controller.PoolObject();
        }
    }
}
