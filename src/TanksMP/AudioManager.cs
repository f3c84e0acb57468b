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

        public static void Play2D(AudioClip clip, float volume = 1f)
        {
            AudioSource source = GetSource(clip, volume);
            if (source != null)
            {
                source.Play();
            }
        }

        /// <summary>
        /// The pitch varies randomly by up to pitchRange.
        /// </summary>
        public static void Play3D(AudioClip clip, Vector3 position, float pitchRange, float volume)
        {
            AudioSource source = GetSource(clip, volume);
            if (source != null)
            {
                source.transform.position = position;
                source.pitch = 1f + Random.Range(-pitchRange, pitchRange);
                source.Play();
            }
        }

        public static void PlayMusic(AudioClip clip, float volume, bool loop)
        {
            if (instance != null)
            {
                instance._music.clip = clip;
                instance._music.volume = volume;
                instance._music.loop = loop;
                instance._music.Play();
            }
        }

        public static void StopMusic()
        {
            if (instance != null)
            {
                instance._music.Stop();
            }
        }

        // a source that is not playing, on a child of its own so it can be placed in the world
        static AudioSource GetSource(AudioClip clip, float volume)
        {
            if (instance == null)
            {
                return null;
            }

            AudioSource source = instance._sources.Find(s => !s.isPlaying);
            if (source == null)
            {
                GameObject child = new GameObject("Sound");
                child.transform.SetParent(instance.transform, false);
                source = child.AddComponent<AudioSource>();
                instance._sources.Add(source);
            }

            source.pitch = 1f;
            source.clip = clip;
            source.volume = volume;
            return source;
        }
    }
}
