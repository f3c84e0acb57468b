using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Decoration model on a tank's decoration point.
    /// </summary>
    public class TankDecoration : MonoBehaviour
    {
        /// <summary>
        /// Seconds a detached decoration stays in the scene before it is destroyed.
        /// </summary>
        [SerializeField]
        protected float m_DetachedLifetime = 3f;

        private bool _detached;

        /// <summary>
        /// Puts the colour of the material on every renderer of the decoration.
        /// </summary>
        public void SetMaterial(Material material)
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.color = material.color;
            }
        }

        /// <summary>
        /// Takes the decoration off the tank where it stands (tank death) and destroys it a little
        /// later; a SpringDetachDecoration on it then destroys its detached parts too.
        /// </summary>
        public void Detach()
        {
            if (_detached)
            {
                return;
            }

            _detached = true;
            transform.SetParent(null, true);
            StartCoroutine(DestroyLater());
        }

        private IEnumerator DestroyLater()
        {
            yield return new WaitForSeconds(m_DetachedLifetime);
            Destroy(gameObject);
        }
    }
}
