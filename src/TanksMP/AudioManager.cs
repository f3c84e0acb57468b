using System.Collections.Generic;
using UnityEngine;

namespace TanksMP
{
    /// <summary>
    /// Plays music and one-shot sounds through its own AudioSources. The static calls do nothing
    /// while no manager exists.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        static AudioManager instance;

        private AudioSource _music;
        private List<AudioSource> _sources = new List<AudioSource>();

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            _music = gameObject.AddComponent<AudioSource>();
        }

        /// <summary>
        /// A sound heard the same everywhere (UI, announcements).
        /// </summary>
        public static void Play2D(AudioClip clip, float volume = 1f)
        {
            if (instance == null)
            {
                return;
            }

            AudioSource source = instance.GetFreeSource();
            source.pitch = 1f;
            source.clip = clip;
            source.volume = volume;
            source.Play();
        }

        /// <summary>
        /// A sound at a place in the world; the pitch varies randomly by up to pitchRange.
        /// </summary>
        public static void Play3D(AudioClip clip, Vector3 position, float pitchRange, float volume)
        {
            if (instance == null)
            {
                return;
            }

            AudioSource source = instance.GetFreeSource();
            source.transform.position = position;
            source.pitch = 1f + Random.Range(-pitchRange, pitchRange);
            source.clip = clip;
            source.volume = volume;
            source.Play();
        }

        public static void PlayMusic(AudioClip clip, float volume, bool loop)
        {
            if (instance == null)
            {
                return;
            }

            instance._music.clip = clip;
            instance._music.volume = volume;
            instance._music.loop = loop;
            instance._music.Play();
        }

        public static void StopMusic()
        {
            if (instance == null)
            {
                return;
            }

            instance._music.Stop();
        }

        // A source that is not playing, on a child of its own so it can be placed in the world.
        AudioSource GetFreeSource()
        {
            foreach (AudioSource source in _sources)
            {
                if (!source.isPlaying)
                {
                    return source;
                }
            }

            GameObject child = new GameObject("Sound");
            child.transform.SetParent(transform, false);
            AudioSource newSource = child.AddComponent<AudioSource>();
            _sources.Add(newSource);
            return newSource;
        }
    }
}
