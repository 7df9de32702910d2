using UnityEngine;

namespace SkyWar.Enemy
{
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
}
