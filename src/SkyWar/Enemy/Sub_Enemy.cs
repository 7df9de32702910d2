/*
 * Holds an enemy's health and turns damage, contact with the player and burning into its death
 * calls. Health runs from startHealth down to 0, and the enemy counts as alive while health is
 * above 0. So the first hit that reaches 0 calls the controller's death, and later hits are
 * ignored.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    /// <summary>
    /// An enemy's health and pool id. Bullets and the flame hit the colliders on its object.
    /// </summary>
    public class Sub_Enemy : Sub_Character, IBurn
    {
        [SerializeField] private float startHealth = 100;

        [HideInInspector] public bool invulnerable;

        private float health;
        private Enemy_Controller controller;

        private void OnEnable()
        {
            // Alive from the pool on, until killed.
            health = startHealth;
            controller = GetComponent<Enemy_Controller>();
        }

        /// <summary>
        /// Running into the player: the player takes the enemy's power and the enemy dies.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only objects on a layer in the controller's TargetLayer count; e.g. layer 8 is bit 1
            // << 8 = 256 of the mask.
            if (!IsAlive() || (controller.TargetLayer & (1 << other.gameObject.layer)) == 0) return;
            var player = other.GetComponentInParent<IDamageable>();
            if (player == null) return;
            player.TakeDamage(new Damager(controller.Power));
            // Health is set to 0 so the enemy is dead before its death runs, and no later hit or
            // trigger kills it again.
            health = 0;
            controller.DieWhenHitPlayer();
        }

        public void Init()
        {
            health = startHealth;
            invulnerable = false;
        }

        public override float GetStartHealth()
        {
            return startHealth;
        }

        public override float GetCurrentHealth()
        {
            return health;
        }

        public override void GainHealth(int amount)
        {
            health = Mathf.Min(startHealth, health + amount);
        }

        public override bool IsAlive()
        {
            return health > 0;
        }

        public override void TakeDamage(Damager damager, bool ignoreInvincible = false)
        {
            if (!IsAlive() || (invulnerable && !ignoreInvincible)) return;
            health = Mathf.Max(0, health - damager.damage);
            // The bar gets the fraction left, e.g. a start of 100 and 30 damage give 0.7.
            if (controller.healthScript != null) controller.healthScript.SetHpBar(health / startHealth);
            if (health <= 0) Destroyed();
        }

        public override void Destroyed()
        {
            controller.DieWhenZeroHealthPoint();
        }

        public void Burn(float damage, float interval, int count)
        {
            // Coroutines cannot start on an inactive object, so burning a pooled enemy does
            // nothing.
            if (gameObject.activeInHierarchy) StartCoroutine(Burning(damage, interval, count));
        }

        private System.Collections.IEnumerator Burning(float damage, float interval, int count)
        {
            for (int i = 0; i < count && IsAlive(); i++)
            {
                // Each tick waits first, e.g. 3 ticks every 0.5 s hit at 0.5, 1.0 and 1.5 s. Ticks
                // stop once the enemy dies, and they respect invulnerable.
                yield return new WaitForSeconds(interval);
                TakeDamage(new Damager(damage));
            }
        }
    }
}
