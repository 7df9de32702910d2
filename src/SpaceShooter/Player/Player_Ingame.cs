/*
 * Runs the plane during a stage: enabling it reads its max health from its pool id and saved
 * level, shows the ship and gives control. Control is switched by two coroutine handles and the
 * dead flag. Unlock gives it back only when alive and no flight runs, while ActionStart's flight
 * ends with Control(!dead). Item timers run on GP_Manager and clear the static flags shared with
 * the attack scripts. TakeDamage skips hits while dead, shielded or inside the grace time, and at
 * zero health posts the death event and hides the ship.
 */
using System;
using System.Collections;
using Observer;
using SkyWar;
using UnityEngine;

namespace SpaceShooter.Player
{
    /// <summary>
    /// The plane in a stage: what the stage flow asks of it, its items and its health. The ship
    /// is its first child, which carries the movement and the attack.
    /// </summary>
    public class Player_Ingame : MonoBehaviour, IPlayerAction, IUseItem, IDamageable
    {
        /// <summary>
        /// Shared by every instance: the attack scripts choose volley and damage from IsPowerUp,
        /// and IsOnShield makes TakeDamage drop hits.
        /// </summary>
        public static bool IsPowerUp = false;
        public static bool IsOnShield;

        [SerializeField] private float powerUpTime = 10f;
        [SerializeField] private float shieldTime = 8f;
        [SerializeField] private float rebornSafeTime = 3f;
        [SerializeField] private float flySpeed = 8f;

        /// <summary>
        /// unhurtUntil is the Time.time before which damage is ignored.
        /// </summary>
        private float health, maxHealth, unhurtUntil;
        private bool dead;
        /// <summary>
        /// Handles of the running unlock and flight coroutines; null means none is running.
        /// </summary>
        private Coroutine controlling, flying;

        /// <summary>
        /// Needs at least one child, with the ship first.
        /// </summary>
        private Transform Ship { get { return transform.GetChild(0); } }

        private void OnEnable()
        {
            int id = GetComponent<ObjectPool>().id;
            maxHealth = PlayerGetDatas.GetTotalArmor(id, PlayerSavedDatas.GetPlaneLevel(id));
            health = maxHealth;
            dead = false;
            controlling = flying = null;
            Show(true);
            Control(true);
        }

        /// <summary>
        /// Shows or hides the ship and the plane's UI; the drones beside it stay.
        /// </summary>
        private void Show(bool on)
        {
            foreach (Transform part in transform)
            {
                // Any child that holds an IDrone is left as it is.
                if (part.GetComponent<IDrone>() == null) part.gameObject.SetActive(on);
            }
        }

        /// <summary>
        /// Turns the ship's movement and attack on or off.
        /// </summary>
        private void Control(bool on)
        {
            foreach (var script in Ship.GetComponents<MonoBehaviour>())
            {
                // Every MonoBehaviour on the ship is switched, whatever it is.
                script.enabled = on;
            }
        }

        public void ActionStart(Action done)
        {
            // Both item flags are cleared so the stage starts without them.
            IsPowerUp = IsOnShield = false;
            Control(false);
            Vector3 start = transform.position;
            // Example: a plane placed at (0, -4) starts at (0, -11) and flies back up at flySpeed
            // 8, taking about 0.9 s.
            transform.position = start - new Vector3(0, 7, 0);
            Fly(start, () =>
            {
                // A death during the flight keeps the controls off.
                Control(!dead);
                if (done != null) done();
            });
        }

        private void Fly(Vector3 to, Action arrived)
        {
            // A new flight replaces the running one, whose arrived callback is then never called.
            if (flying != null) StopCoroutine(flying);
            flying = StartCoroutine(Flying(to, arrived));
        }

        private IEnumerator Flying(Vector3 to, Action arrived)
        {
            // Exact equality can end the loop because MoveTowards returns the target itself once
            // it is within one step.
            while (transform.position != to)
            {
                transform.position = Vector3.MoveTowards(transform.position, to, flySpeed * Time.deltaTime);
                yield return null;
            }
            flying = null;
            if (arrived != null) arrived();
        }

        /// <summary>
        /// No input and no hurt for time seconds: the controls are off as ActionLockTime turns them off.
        /// </summary>
        public void ActionIgroneTime(float time)
        {
            ActionLockTime(time);
            ActionDeployed(time);
        }

        /// <summary>
        /// No control or fire for time seconds; float.MaxValue is for good.
        /// </summary>
        public void ActionLockTime(float time)
        {
            if (controlling != null) StopCoroutine(controlling);
            Control(false);
            // No unlock coroutine for float.MaxValue, so control stays off until another call
            // turns it on.
            if (time < float.MaxValue) controlling = StartCoroutine(Unlock(time));
        }

        private IEnumerator Unlock(float time)
        {
            yield return new WaitForSeconds(time);
            controlling = null;
            if (!dead && flying == null) Control(true);
        }

        public void ActionDeployed(float time)
        {
            // This overwrites the grace time rather than extending it, so a shorter call after a
            // longer one shortens it.
            unhurtUntil = Time.time + time;
        }

        public void ActionReborn()
        {
            // Full health, alive again and rebornSafeTime seconds of grace; control is turned on
            // directly, without looking at the coroutine handles.
            health = maxHealth;
            dead = false;
            unhurtUntil = Time.time + rebornSafeTime;
            Control(true);
        }

        public void ActionVictory()
        {
            if (controlling != null) StopCoroutine(controlling);
            Control(false);
            // Flies straight up to y 14 with no callback, and control stays off.
            Fly(new Vector3(transform.position.x, 14, transform.position.z), null);
        }

        public void UseItems(int id)
        {
            // Each use spends one item; with none left, or any other id, nothing happens.
            if (id == 0 && GameDatas.ItemPowerup > 0)
            {
                GameDatas.ItemPowerup--;
                IsPowerUp = true;
                // The timer runs on GP_Manager, so it outlives this plane being disabled; each use
                // starts its own timer, and the first to finish clears the flag.
                GP_Manager.instance.StartCoroutine(EndItem(powerUpTime, () => IsPowerUp = false));
            }
            else if (id == 1 && GameDatas.ItemShield > 0)
            {
                GameDatas.ItemShield--;
                IsOnShield = true;
                GP_Manager.instance.StartCoroutine(EndItem(shieldTime, () => IsOnShield = false));
            }
        }

        private IEnumerator EndItem(float time, Action end)
        {
            yield return new WaitForSeconds(time);
            end();
        }

        /// <summary>
        /// The heal drone's heal, up to full health.
        /// </summary>
        public void Heal(float amount)
        {
            if (!dead) health = Mathf.Min(maxHealth, health + amount);
        }

        public void TakeDamage(Damager damager, bool ignoreInvincible = false)
        {
            // A skipped hit changes nothing and posts no event.
            if (dead || IsOnShield || Time.time < unhurtUntil) return;
            health -= damager.damage;
            this.PostEvent(EventID.OnPlayerTakeDamage);
            // Example: 10 health and a damage of 4 leave 6 and return here; a hit of 4 at 2 health
            // ends at -2 and kills.
            if (health > 0) return;
            dead = true;
            this.PostEvent(EventID.OnPlayerDie);
            // Pooled object 9001 is taken, placed at the ship's position and activated before the
            // ship is hidden.
            PoolingManager.GetObject(9001, Ship.position).SetActive(true);
            Show(false);
        }
    }
}
