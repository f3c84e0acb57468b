/*
 * Button that shows the starter pack's expiry time and hides once the pack is bought. Start hides
 * it immediately if the pack was already bought, and otherwise schedules one expiry-text update.
 * It listens to OnStarterPackBouth until destroyed.
 */
using System.Collections;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class StarterPackButton : MonoBehaviour {
        public Text Time;
        private ProgressManager _progressManager;
        /// <summary>
        /// Waits one second, then writes the expiry text a single time.
        /// </summary>
        IEnumerator SetTime() {
            yield return new WaitForSeconds(1);
            Time.text = "EXPIRES: " + Singleton<ProgressManager>.Instance.GetStarterPackTime().GetFormatHMFromSeconds();
        }

        void Start () {
            _progressManager = Singleton<ProgressManager>.Instance;
            if (_progressManager.StarterPackIsBouth()) {
                gameObject.SetActive(false);
            } else {
                StartCoroutine(SetTime());
            }

            // Subscribed even when already hidden, so the handler stays registered until
            // OnDestroy.
            _progressManager.OnStarterPackBouth += InstanceOnOnStarterPackBouth;

        }

        private void InstanceOnOnStarterPackBouth() {
            gameObject.SetActive(false);
        }

        void OnDestroy() {
            _progressManager.OnStarterPackBouth -= InstanceOnOnStarterPackBouth;
            _progressManager = null;
        }
    }
}
