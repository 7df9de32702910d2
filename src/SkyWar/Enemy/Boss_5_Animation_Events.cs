/*
 * Relays the animation events OnFoot1 and OnFoot2 to the UnityEvents set in the Inspector,
 * skipping either one if it is null.
 */
using UnityEngine;
using UnityEngine.Events;
namespace SkyWar.Enemy
{
    public class Boss_5_Animation_Events : MonoBehaviour
    {
        public UnityEvent eventFoot1;
        public UnityEvent eventFoot2;

        void OnFoot1()
        {
            if(eventFoot1 != null) eventFoot1.Invoke();
        }

        void OnFoot2()
        {
            if(eventFoot2 != null) eventFoot2.Invoke();
        }
    }
}
