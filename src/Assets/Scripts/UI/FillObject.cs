/*
 * Shows an image as a fill bar, scaled against the maximum passed to Show, and hides the object
 * once the amount drops to zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI {
    public class FillObject : MonoBehaviour {
        public Image FillImage;

        private float _maxFill;

        public void Show(float maxFill) {
            gameObject.SetActive(true);
            _maxFill = maxFill;
            SetFillAmount(maxFill);
        }

        public void SetFillAmount(float amount) {
            // For example, 30 of a maximum of 120 gives 0.25, and amounts above the maximum clamp
            // to 1.
            FillImage.fillAmount = Mathf.Clamp01(amount/_maxFill);

            if (amount <= 0) Hide();
        }

        public void Hide() {
            gameObject.SetActive(false);
        }
    }
}
