/*
 * Sets a layer on a GameObject and, through depth-first recursion over its transform, on every
 * descendant at any depth.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class GameObjectExtensions
    {
        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            SetLayerForChildren(gameObject.transform, layer);
        }

        /// <summary>
        /// Recursion depth matches the hierarchy depth, and a child with no children of its own
        /// ends that branch.
        /// </summary>
        private static void SetLayerForChildren(Transform transform, int layer)
        {
            int childCount = transform.childCount;
            if (childCount > 0)
            {
                for (int i = 0; i < childCount; ++i)
                {
                    var child = transform.GetChild(i);
                    child.gameObject.layer = layer;
                    SetLayerForChildren(child, layer);
                }
            }
        }

    }
}
