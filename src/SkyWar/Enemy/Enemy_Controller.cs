using System;
using Observer;
using UnityEngine;

namespace SkyWar.Enemy
{
    /// <summary>
    /// The sound names an enemy plays.
    /// </summary>
    [Serializable]
    public class Enemy_Sounds
    {
        public string sfxShoot;
        public string sfxAppear;
    }

    /// <summary>
    /// Joins an enemy's health (Sub_Enemy), health bar (HP_Bar), look, attack and movement. Its
    /// parts are found in OnValidate, as the editor does.
    /// </summary>
    public class Enemy_Controller : MonoBehaviour, IAppear, IGun
    {
        [HideInInspector, SerializeField] public Sub_Enemy dataScript;
        [HideInInspector, SerializeField] public HP_Bar healthScript;
        [HideInInspector, SerializeField] public Enemy_Outlook outlookScript;

        [SerializeField] private Transform shadow;
        [SerializeField] private Vector3 shadowOffset = new Vector3(0.3f, -0.3f, 1f);
        [SerializeField] private Enemy_Sounds sounds = new Enemy_Sounds();
        [SerializeField] private LayerMask targetLayer;
        [SerializeField] private float power = 10;

        private Action dieAction;

        public LayerMask TargetLayer { get { return targetLayer; } }
        public float Power { get { return power; } }

        protected virtual void OnValidate()
        {
            dataScript = GetComponent<Sub_Enemy>();
            healthScript = GetComponentInChildren<HP_Bar>();
            outlookScript = GetComponent<Enemy_Outlook>();
        }

        public virtual void Appear()
        {
            dataScript.Init();
            if (healthScript != null) healthScript.Init();
            outlookScript.Init();
            var attack = GetComponent<Enemy_Attack>();
            if (attack != null)
            {
                attack.Init();
                attack.Attack();
            }
        }

        public void SetDieAction(Action dieAction)
        {
            this.dieAction = dieAction;
        }

        public void TakeDamage(Damager damager, bool ignoreInvincible)
        {
            dataScript.TakeDamage(damager, ignoreInvincible);
        }

        public virtual void DieWhenHitPlayer()
        {
            Die();
            outlookScript.DieWhenHitPlayer();
        }

        public virtual void DieWhenZeroHealthPoint()
        {
            Die();
            outlookScript.DieWhenZeroHealthPoint();
        }

        private void Die()
        {
            this.PostEvent(EventID.OnEnemyDie, dataScript.GetID());
            if (dieAction != null) dieAction();
            var attack = GetComponent<Enemy_Attack>();
            if (attack != null) attack.Stop();
        }

        public void EnableInvulnerability(bool invulnerable)
        {
            dataScript.invulnerable = invulnerable;
        }

        public void DisableInvulnerability()
        {
            dataScript.invulnerable = false;
        }

        public virtual void Slow(float firstSlow, float slowOver, float duration)
        {
            var movement = GetComponent<Enemy_Movement>();
            if (movement != null) movement.Slow(firstSlow, slowOver, duration);
        }

        public void UpdateShadow(Vector3 position, float angleZ)
        {
            if (shadow == null) return;
            shadow.position = position + shadowOffset;
            shadow.eulerAngles = new Vector3(0, 0, angleZ);
        }

        public void PoolObject()
        {
            PoolingManager.PoolObject(gameObject);
        }

        public Enemy_Sounds GetSoundData()
        {
            return sounds;
        }
    }

    /// <summary>
    /// A ground enemy whose turret is started and stopped by its movement.
    /// </summary>
    public class Tank_Controller : Enemy_Controller
    {
        /// <summary>
        /// A ground enemy appears unarmed; its movement starts the attack.
        /// </summary>
        public override void Appear()
        {
            base.Appear();
            StopAttack();
        }

        public void StopAttack()
        {
            GetComponent<Enemy_Attack>().Stop();
        }

        public void Attack()
        {
            var attack = GetComponent<Enemy_Attack>();
            attack.Init();
            attack.Attack();
        }
    }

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
            if (!IsAlive() || (controller.TargetLayer & (1 << other.gameObject.layer)) == 0) return;
            var player = other.GetComponentInParent<IDamageable>();
            if (player == null) return;
            player.TakeDamage(new Damager(controller.Power));
            health = 0;
            controller.DieWhenHitPlayer();
        }

        public void Init()
        {
            health = startHealth;
            invulnerable = false;
        }

        public override float GetStartHealth() { return startHealth; }

        public override float GetCurrentHealth() { return health; }

        public override void GainHealth(int amount)
        {
            health = Mathf.Min(startHealth, health + amount);
        }

        public override bool IsAlive() { return health > 0; }

        public override void TakeDamage(Damager damager, bool ignoreInvincible = false)
        {
            if (!IsAlive() || (invulnerable && !ignoreInvincible)) return;
            health = Mathf.Max(0, health - damager.damage);
            if (controller.healthScript != null) controller.healthScript.SetHpBar(health / startHealth);
            if (health <= 0) Destroyed();
        }

        public override void Destroyed()
        {
            controller.DieWhenZeroHealthPoint();
        }

        public void Burn(float damage, float interval, int count)
        {
            if (gameObject.activeInHierarchy) StartCoroutine(Burning(damage, interval, count));
        }

        private System.Collections.IEnumerator Burning(float damage, float interval, int count)
        {
            for (int i = 0; i < count && IsAlive(); i++)
            {
                yield return new WaitForSeconds(interval);
                TakeDamage(new Damager(damage));
            }
        }
    }
}
