using UnityEngine;

namespace SkyWar.Enemy
{
    /// <summary>
    /// How an enemy looks, sounds and dies; dying drops its coins.
    /// </summary>
    public abstract class Enemy_Outlook : MonoBehaviour
    {
        [SerializeField] protected Enemy_Sounds sounds = new Enemy_Sounds();
        [HideInInspector, SerializeField] protected Enemy_Controller controller;
        [SerializeField] private int idCoin = 9101;
        [SerializeField] private int coinCount = 1;

        protected virtual void OnValidate()
        {
            controller = GetComponent<Enemy_Controller>();
        }

        /// <summary>
        /// The plain look needs nothing set up; subclasses set up their animators.
        /// </summary>
        public virtual void Init()
        {
        }

        public abstract void DieWhenHitPlayer();

        public abstract void DieWhenZeroHealthPoint();

        /// <summary>
        /// Drops the enemy's coins into GP_Manager.parentItems, spread around it.
        /// </summary>
        protected void BurstItems()
        {
            for (int i = 0; i < coinCount; i++)
            {
                Vector3 spread = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0);
                var coin = PoolingManager.GetObject(idCoin, transform.position + spread);
                if (coin == null) return;
                if (GP_Manager.instance != null) coin.transform.SetParent(GP_Manager.instance.parentItems);
                coin.SetActive(true);
            }
        }
    }
}
