/*
 * Plays OverrideClip as a 2D sound at full volume whenever OnClick is called, for example from a
 * button's click event.
 */
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class ButtonAudio : MonoBehaviour
    {
        [SerializeField]
        protected AudioClip OverrideClip;

        public void OnClick()
        {
            AudioManager.Play2D(OverrideClip, 1);
        }
    }
}
