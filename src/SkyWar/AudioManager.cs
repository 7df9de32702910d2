/*
 * Plays audio packs loaded by name from Resources/Audio on one of two sources, one for music and
 * one for effects. The instance registers itself in Awake, and each static entry point does
 * nothing while no instance exists. Both sources go through Play, which loads the pack, copies its
 * clip and loop flag, sets the volume and restarts the source. A new effect therefore replaces
 * whatever the effect source was playing.
 */
using UnityEngine;

namespace SkyWar
{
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
            // Load has already logged a warning for a missing pack, so the source keeps its old
            // clip and state.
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
}
