/*
 * Runs the boss guns in two waves. On enable, each first-wave gun appears, starts attacking and
 * reports its death back here. When all of them have died, the second-wave guns appear and attack
 * with no death callback. Init, Attack and Stop on this component do nothing.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Boss_5_Attack : Enemy_Attack
    {
        [SerializeField] private Transform[] listGunFirst;
        [SerializeField] private Transform[] listGunSecond;

        /// <summary>
        /// Number of first-wave guns still alive, reset to the first wave's size on each enable.
        /// </summary>
        int count;

        private void OnEnable()
        {
            count = listGunFirst.Length;

            for (int i = 0; i < listGunFirst.Length; i++)
            {
                listGunFirst[i].GetComponent<IAppear>().Appear();
                listGunFirst[i].GetComponent<IGun>().SetDieAction(CountDieToSecond);
                listGunFirst[i].GetComponent<Enemy_Attack>().Attack();
            }
        }

        public override void Init()
        {
        }

        public override void Attack()
        {
            
        }

        public override void Stop()
        {

        }

        void CountDieToSecond()
        {
            count--;
            // For example, with 3 first-wave guns, the third death takes count from 1 to 0 and
            // starts the second wave. With an empty first wave no death is ever reported, so the
            // second wave never starts.
            if (count == 0)
            {
                count = listGunSecond.Length;

                for (int i = 0; i < listGunSecond.Length; i++)
                {
                    listGunSecond[i].GetComponent<IAppear>().Appear();
                    // Second-wave guns get no callback, so their deaths no longer reach
                    // CountDieToSecond.
                    listGunSecond[i].GetComponent<IGun>().SetDieAction(null);
                    listGunSecond[i].GetComponent<Enemy_Attack>().Attack();
                }
            }
        }
    }
}
