// Replacement for Tanks.Effects.DamageOutlineFlash (an outside effects package): flashes the renderers' colour on damage.
using System.Collections;
using UnityEngine;

namespace Tanks.Effects
{
    /// <summary>
    /// Sets the material colour of every Renderer below it to FlashColor for FlashTime seconds.
    /// </summary>
    public class DamageOutlineFlash : MonoBehaviour
    {
        public Color FlashColor = Color.red;
        public float FlashTime = 0.2f;

        private Renderer[] flashedRenderers;
        private Color[] savedColors;
        private int flashCount;

        public void StartDamageFlash()
        {
            // A flash during a flash keeps the colours saved by the first one and restarts the timer.
            if (flashedRenderers == null)
            {
                flashedRenderers = GetComponentsInChildren<Renderer>();
                savedColors = new Color[flashedRenderers.Length];
                for (int i = 0; i < flashedRenderers.Length; i++)
                {
                    savedColors[i] = flashedRenderers[i].material.color;
                }
            }

            foreach (Renderer flashed in flashedRenderers)
            {
                if (flashed != null)
                {
                    flashed.material.color = FlashColor;
                }
            }

            flashCount++;
            StartCoroutine(RestoreAfterFlash(flashCount));
        }

        private IEnumerator RestoreAfterFlash(int flash)
        {
            yield return new WaitForSeconds(FlashTime);

            if (flash != flashCount || flashedRenderers == null)
            {
                yield break;
            }

            for (int i = 0; i < flashedRenderers.Length; i++)
            {
                if (flashedRenderers[i] != null)
                {
                    flashedRenderers[i].material.color = savedColors[i];
                }
            }

            flashedRenderers = null;
            savedColors = null;
        }
    }
}
