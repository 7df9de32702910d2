/*
 * Boss controller that links the attack, movement and outlook components on the same GameObject
 * and forwards path and straight-move requests to the movement. Starting a path also shows the
 * outlook's two-second appear warning. Appear initialises data, health, outlook and attack in that
 * order. Each death or slow runs the base handling first and then stops or disables the attack.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Boss_5_Controller : Enemy_Controller
    {
        [HideInInspector] public Enemy_Attack attackScript;
        [HideInInspector] public Boss_5_Attack tankAttackScript;
        [HideInInspector] public Enemy_Movement movementScript;

        [HideInInspector]
        [SerializeField]
        public Boss_5_Outlook boss_2_Outlook;

        /// <summary>
        /// OnValidate runs only in the editor, so these components must already sit on this object
        /// when it is saved, or the references stay empty at runtime.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            attackScript = GetComponent<Enemy_Attack>();
            movementScript = GetComponent<Enemy_Movement>();
            tankAttackScript = GetComponent<Boss_5_Attack>();
            boss_2_Outlook = GetComponent<Boss_5_Outlook>();
        }

        public void SetPath(int idPath, Vector2 offset, float pathOffset, float delay, float spd)
        {
            // The warning starts before the movement is set up, in the same call.
            boss_2_Outlook.EffectAppear(2f);
            movementScript.SetPath(idPath, offset, pathOffset, delay, spd);
        }

        public void SetMove(Vector2 start, float angle, float spd)
        {
            movementScript.SetMove(start, angle, spd);
        }

        /// <summary>
        /// Boss_5_Movement calls this when the boss reaches its path loop; the method has no
        /// effect.
        /// </summary>
        public void MoveInPath()
        {
        }

        public override void Appear()
        {
            dataScript.Init();
            healthScript.Init();
            outlookScript.Init();
            attackScript.Init();
        }

        public override void DieWhenHitPlayer()
        {
            base.DieWhenHitPlayer();
            attackScript.Stop();
        }

        public override void DieWhenZeroHealthPoint()
        {
            base.DieWhenZeroHealthPoint();
            attackScript.Stop();
        }

        public override void Slow(float firstSlow, float slowOver, float duration)
        {
            base.Slow(firstSlow, slowOver, duration);
            // The attack stays off for as long as the slow lasts.
            attackScript.Disable(duration);
        }
    }
}
