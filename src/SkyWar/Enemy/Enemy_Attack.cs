/*
 * Base weapon of an enemy: subclasses implement Init, Attack and Stop, and Disable sets a
 * protected flag that a timed EndDisable clears.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    /// <summary>
    /// An enemy's weapon, started by its controller.
    /// </summary>
    public abstract class Enemy_Attack : MonoBehaviour
    {
        /// <summary>
        /// OnValidate fills this in the editor, and it is saved with the object because it is
        /// serialized, though hidden.
        /// </summary>
        [HideInInspector, SerializeField] protected Enemy_Controller m_CtrlScript;

        protected bool disable;

        protected virtual void OnValidate()
        {
            m_CtrlScript = GetComponent<Enemy_Controller>();
        }

        public abstract void Init();
        public abstract void Attack();
        public abstract void Stop();

        /// <summary>
        /// No shots for duration seconds.
        /// </summary>
        public void Disable(float duration)
        {
            disable = true;
            // Cancelling first restarts the timer: Disable(2) followed by Disable(3) one second
            // later ends at 4s, not 2s.
            CancelInvoke("EndDisable");
            Invoke("EndDisable", duration);
        }

        private void EndDisable()
        {
            disable = false;
        }
    }
}
