/*
 * Recolors the start color of each listed particle system and keeps that system's existing start
 * alpha.
 */
using UnityEngine;

namespace TanksMP
{
    public class ParticleColor : MonoBehaviour
    {
        public ParticleSystem[] particles;

        public void SetColor(Color color)
        {
            for (int i = 0; i < particles.Length; i++)
            {         
                // main is a struct handle, and assigning through it updates the particle system
                // itself.
                var main = particles[i].main;

                color.a = main.startColor.color.a; // keep the original alpha
                main.startColor = color;
            }
        }
    }
}
