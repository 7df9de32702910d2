using System.Collections;
using UnityEngine;

namespace SkyWar
{
    /// <summary>
    /// Shakes the camera it sits on, on unscaled time, then puts it back.
    /// </summary>
    public class VibrateCamera : MonoBehaviour
    {
        private static VibrateCamera instance;

        private Vector3 rest;
        private Coroutine shaking;

        private void Awake()
        {
            // Only the most recent instance to wake is driven by the static call.
            instance = this;
            rest = transform.localPosition;
        }

        public static void ActionVibrateStatic(int ms, float level)
        {
            if (instance == null) return;
            // Stopping a running shake keeps one coroutine on the camera; the new one still ends
            // by resetting to rest.
            if (instance.shaking != null) instance.StopCoroutine(instance.shaking);
            // ms is milliseconds: 250 gives a 0.25 s shake, offsetting x and y by up to level each
            // frame.
            instance.shaking = instance.StartCoroutine(instance.Vibrate(ms / 1000f, level));
        }

        private IEnumerator Vibrate(float duration, float level)
        {
            float end = Time.unscaledTime + duration;
            while (Time.unscaledTime < end)
            {
                transform.localPosition = rest + new Vector3(UnityEngine.Random.Range(-level, level), UnityEngine.Random.Range(-level, level), 0);
                yield return null;
            }
            transform.localPosition = rest;
            shaking = null;
        }
    }
}
