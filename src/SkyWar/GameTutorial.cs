/*
 * Shows a hint and waits for the first touch-down event. It then hides the hint, marks the step
 * done in GameStates and runs the caller's callback.
 */
using System;
using Observer;
using UnityEngine;

namespace SkyWar
{
    /// <summary>
    /// The in-game tutorial: shows its hint until the player's first touch, then records the step.
    /// </summary>
    public class GameTutorial : MonoBehaviour
    {
        public static bool inTut;

        [SerializeField] private GameObject hint;

        private int step;
        private Action done;

        public void RunTutorial(int step, Action onDone)
        {
            inTut = true;
            this.step = step;
            done = onDone;
            hint.SetActive(true);
            this.RegisterListener(EventID.OnTouchDown, OnTouch);
        }

        private void OnTouch(object position)
        {
            if (done == null) return;
            this.RemoveListener(EventID.OnTouchDown, OnTouch);
            hint.SetActive(false);
            GameStates.SetTutorialCompleted(step);
            // done is cleared before the callback runs, so a touch posted in the meantime returns
            // at the null check instead of finishing the step twice.
            var callback = done;
            done = null;
            callback();
        }
    }
}
