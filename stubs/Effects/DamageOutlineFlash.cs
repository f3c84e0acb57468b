// Replacement for Tanks.Effects.DamageOutlineFlash (an outside effects package): flashes the renderers' colour on damage.
using System;
using System.Collections;
using UnityEngine;

namespace Tanks.Effects
{
    // Turns the material colour of every Renderer below it red for 0.2 s.
    public class DamageOutlineFlash : MonoBehaviour
    {
        private Renderer[] flashedRenderers;
        private Color[] savedColors;
        private int flashCount;

        public void StartDamageFlash()
        {
            // A flash during a flash keeps the colours saved by the first one and restarts the timer.
            if (flashedRenderers == null)
            {
                flashedRenderers = GetComponentsInChildren<Renderer>();
                savedColors = Array.ConvertAll(flashedRenderers, r => r.material.color);
            }

            SetColors(i => Color.red);
            StartCoroutine(RestoreAfterFlash(++flashCount));
        }

        private IEnumerator RestoreAfterFlash(int flash)
        {
            yield return new WaitForSeconds(0.2f);
            if (flash == flashCount)
            {
                SetColors(i => savedColors[i]);
                flashedRenderers = null;
            }
        }

        private void SetColors(Func<int, Color> color)
        {
            for (int i = 0; i < flashedRenderers.Length; i++)
            {
                if (flashedRenderers[i] != null)
                {
                    flashedRenderers[i].material.color = color(i);
                }
            }
        }
    }
}
