using Assets.Scripts.Data;
using System.Collections.Generic;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// This class finds the Tank body and sets the instanced material
    /// </summary>
    public class PlayerDisplay : MonoBehaviour
    {
        public UnityEngine.MeshRenderer[] TankRenderers;

        [SerializeField]
        protected Transform[] m_DecorationPoints;

        private List<TankDecoration> _attachedDecorations;

        private void Awake()
        {
            _attachedDecorations = new List<TankDecoration>();
        }

        /// <summary>
        /// index is a position in the TanksLibrary Colors array.
        /// </summary>
        public void SetColor(int index)
        {
            TankColorDefinition selectedColor = TanksLibrary.Instance.GetColorByIndex(index);

            foreach (MeshRenderer meshRenderer in TankRenderers)
            {
                // .material gives each renderer its own material instance, so only this tank
                // changes colour.
                meshRenderer.material.color = selectedColor.Color;
            }
        }

        /// <summary>
        /// Sets the tank decoration, if any.
        /// Bear in mind that players may have multiple decorations at the same time, as long
        /// as they're on different decoration points (top or rear).
        /// </summary>
        /// <param name="newDecorationId">New decoration identifier.</param>
        /// <param name="newMaterialIndex">New material index.</param>
        /// <param name="destroyDecorations">If set to <c>true</c> destroy decorations.</param>
        public void SetTankDecoration(int newDecorationId, int newMaterialIndex, bool destroyDecorations = true)
        {
            TankDecorationDefinition selectedDecoration =
                TanksLibrary.Instance.GetDecorationForIndex(newDecorationId);

            // Destroyed entries stay in the list; Unity's overloaded null check skips them once
            // destruction completes, so they are not destroyed or detached twice.
            if (destroyDecorations)
            {
                for (int i = 0; i < _attachedDecorations.Count; i++)
                {
                    TankDecoration currDecoration = _attachedDecorations[i];
                    if (currDecoration != null)
                    {
                        Destroy(currDecoration.gameObject);
                    }
                }
            }
			
            if (selectedDecoration.Id != "none")
            {
                // Decoration points are offset by one from library indices, so index 1 uses point
                // 0. Any decoration whose Id is not "none" must therefore sit at index 1 or later.
                Transform decorationPoint = m_DecorationPoints[newDecorationId - 1];

                TankDecoration decoration = Instantiate(selectedDecoration.DecorationPrefab,
                    decorationPoint.position, decorationPoint.rotation, decorationPoint);

                // Decorations with no colour options keep their prefab material; otherwise
                // newMaterialIndex must be in range.
                if (TanksLibrary.Instance.GetMaterialQuantityForIndex(newDecorationId) > 0)
                {
                    TankDecorationColorDefinition colorDefinition =
                        TanksLibrary.Instance.GetColorForDecoration(newDecorationId, newMaterialIndex);

                    decoration.SetMaterial(colorDefinition.Material);
                }

                _attachedDecorations.Add(decoration);
            }
        }

        /// <summary>
        /// This is called remotely from decoration when it explodes
        /// </summary>
        public void DetachDecorations()
        {
            // Null entries here are decorations that have already been destroyed.
            for (int i = 0; i < _attachedDecorations.Count; i++)
            {
                TankDecoration currDecoration = _attachedDecorations[i];
                if (currDecoration != null)
                {
                    currDecoration.Detach();
                }
            }
        }
    }
}
