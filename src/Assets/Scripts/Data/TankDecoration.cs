using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class TankDecoration : MonoBehaviour
    {
        [SerializeField]
        protected float m_DetachedLifetime = 3f;    // seconds until a detached decoration is destroyed

        private bool _detached;

        // only the material's colour is used
        public void SetMaterial(Material material)
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.color = material.color;
            }
        }

        /// <summary>
        /// Tank death: leaves the decoration where it stands and destroys it a little later.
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
