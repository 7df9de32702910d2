using System;
using System.Collections;
using Observer;
using UnityEngine;

namespace SkyWar
{
    /// <summary>
    /// The scrolling map: moves down by speed units a second of scaled time, carrying what is
    /// parented to it.
    /// </summary>
    public class MapController : MonoBehaviour
    {
        public static MapController instance;

        public float speed = 1f;

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            transform.position = transform.position - new Vector3(0, speed * Time.deltaTime, 0);
        }
    }

    /// <summary>
    /// Plays the named sound packs of Resources/Audio on its music and sound sources.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager instance;

        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioSource soundSource;

        private void Awake()
        {
            instance = this;
        }

        private static AudioPackClip Load(string name)
        {
            var pack = Resources.Load<AudioPackClip>("Audio/" + name);
            if (pack == null) Debug.LogWarning("No sound named " + name);
            return pack;
        }

        private static void Play(AudioSource source, string name, float volume)
        {
            var pack = Load(name);
            if (pack == null) return;
            source.clip = pack.audioClip;
            source.loop = pack.loop;
            source.volume = volume;
            source.Play();
        }

        /// <summary>
        /// "" stops the music.
        /// </summary>
        public static void PlayMusicStatic(string name, float volume)
        {
            if (instance == null) return;
            if (string.IsNullOrEmpty(name))
            {
                instance.musicSource.Stop();
                return;
            }
            Play(instance.musicSource, name, volume);
        }

        public static void PlaySoundStatic(string name)
        {
            if (instance != null) Play(instance.soundSource, name, 1f);
        }

        public static void StopAllSoundFx()
        {
            if (instance != null) instance.soundSource.Stop();
        }

        public static void StopMusicStatic()
        {
            if (instance != null) instance.musicSource.Stop();
        }
    }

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
            instance = this;
            rest = transform.localPosition;
        }

        public static void ActionVibrateStatic(int ms, float level)
        {
            if (instance == null) return;
            if (instance.shaking != null) instance.StopCoroutine(instance.shaking);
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
            var callback = done;
            done = null;
            callback();
        }
    }
}
