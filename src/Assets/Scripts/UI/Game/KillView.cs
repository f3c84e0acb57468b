/*
 * Plays kill announcements one after another: the Show methods queue an animation, and Update
 * starts the next queued one once the current one has stopped. Double and triple kills also play a
 * sound, while a single kill is silent.
 */
using System.Collections;
using System.Collections.Generic;
using TanksMP;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Game
{
    public class KillView : MonoBehaviour
    {
        public Animation OneKillAnimation;
        public Animation DoubleKillAnimation;
        public Animation TripleKillAnimation;
        public AudioClip DoubleKillSound;
        public AudioClip TripleKillSound;

        /// <summary>
        /// Created in Start, so the Show methods need Start to have run.
        /// </summary>
        Queue<Animation> _playAnimations; 

        private Animation _currentAnimation;

        private void Start()
        {
            _playAnimations = new Queue<Animation>();
        }

        private void Update()
        {
            if (_playAnimations.Count > 0)
            {
                // Example: a single kill and a double kill queued in the same frame play in that
                // order, the double waiting until the first animation stops.
                if (_currentAnimation == null || !_currentAnimation.isPlaying)
                {
                    _currentAnimation = _playAnimations.Dequeue();
                    _currentAnimation.Play();

                    if (_currentAnimation == DoubleKillAnimation)
                    {
                        AudioManager.Play2D(DoubleKillSound);
                    }
                    else if (_currentAnimation == TripleKillAnimation)
                    {
                        // The triple kill sound plays at 0.8 volume; the double kill sound uses
                        // Play2D's default.
                        AudioManager.Play2D(TripleKillSound, 0.8f);
                    }
                }

            }
        }

        public void ShowOneKill()
        {
            _playAnimations.Enqueue(OneKillAnimation);
        }

        public void ShowDoubleKill()
        {
            _playAnimations.Enqueue(DoubleKillAnimation);
        }

        public void ShowTripleKill()
        {
            _playAnimations.Enqueue(TripleKillAnimation);
        }
    }
}
