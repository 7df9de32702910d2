/*
 * Ties one enemy's health, health bar, look, attack and movement together and passes calls between
 * them. Appear resets them in order: data first, then the bar, the look and the attack, which
 * starts firing at once. Both deaths run Die, which posts OnEnemyDie with the enemy's id, runs the
 * die action and stops the attack. The look then plays its own death, and in the air look it is
 * the look that returns the enemy to the pool.
 */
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
        /// <summary>
        /// These fields are hidden but serialized, so the references found in OnValidate are saved
        /// with the prefab instead of being looked up at run time.
        /// </summary>
        [HideInInspector, SerializeField] public Sub_Enemy dataScript;
        [HideInInspector, SerializeField] public HP_Bar healthScript;
        [HideInInspector, SerializeField] public Enemy_Outlook outlookScript;

        [SerializeField] private Transform shadow;
        /// <summary>
        /// UpdateShadow adds this to the body position, e.g. a body at (1, 2, 6) puts the shadow at
        /// (1.3, 1.7, 7).
        /// </summary>
        [SerializeField] private Vector3 shadowOffset = new Vector3(0.3f, -0.3f, 1f);
        [SerializeField] private Enemy_Sounds sounds = new Enemy_Sounds();
        [SerializeField] private LayerMask targetLayer;
        [SerializeField] private float power = 10;

        /// <summary>
        /// Set by SetDieAction and run on either death. Nothing here clears it, so it stays until
        /// it is replaced.
        /// </summary>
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

        /// <summary>
        /// Enemy_Movement calls this the first time the enemy is inside the play area.
        /// </summary>
        public void DisableInvulnerability()
        {
            dataScript.invulnerable = false;
        }

        public virtual void Slow(float firstSlow, float slowOver, float duration)
        {
            var movement = GetComponent<Enemy_Movement>();
            if (movement != null) movement.Slow(firstSlow, slowOver, duration);
        }

        /// <summary>
        /// Does nothing when there is no shadow; the shadow copies only the body's z angle.
        /// </summary>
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
}
