/*
 * Unparents a configured set of child transforms on Start, so they no longer follow the spring's
 * transform. It also destroys those same objects when the spring itself is destroyed.
 * GetDetachedChildBounds merges the world bounds of every enabled, active mesh renderer under
 * those children into a single box. Null entries in the array are skipped in all three passes.
 */
using UnityEngine;

namespace Assets.Scripts
{
    /// A spring whose children are detached at start and destroyed together with it.
    public class SpringDetachDecoration : MonoBehaviour
    {
        [SerializeField]
        protected Transform[] m_DetachChildren;         // The children of the spring that are detached when the spring starts.

        protected virtual void Start ()
        {
            // Unparent the children.
            for (int i = 0; i < m_DetachChildren.Length; i++)
            {
                var child = m_DetachChildren[i];
                if (child != null)
                {
                    // Assigning the parent property keeps the child's world position, so the child
                    // stays where it was but moves to the scene root.
                    child.parent = null;
                }
            }
        }

        protected virtual void OnDestroy ()
        {
            // Make sure the detached children are destroyed with the spring.
            for (int i = 0; i < m_DetachChildren.Length; i++)
            {
                var child = m_DetachChildren[i];
                if (child != null)
                {
                    // Once detached, the children are no longer destroyed along with the spring's
                    // hierarchy, so they are destroyed explicitly here.
                    Destroy(child.gameObject);
                }
            }
        }

        public Bounds? GetDetachedChildBounds()
        {
            // This stays null until the first qualifying renderer is found. An empty array, or one
            // where every renderer is disabled or inactive, therefore returns null rather than a
            // zero-size box at the origin.
            Bounds? bounds = null;
            for (int i = 0; i < m_DetachChildren.Length; i++)
            {
                var child = m_DetachChildren[i];
                if (child != null)
                {
                    // This includes mesh renderers on the child itself and on all of its
                    // descendants.
                    var meshRenderers = child.GetComponentsInChildren<MeshRenderer>();
                    for(int k = 0; k<meshRenderers.Length;k++)
                    {
                        var renderer = meshRenderers[k];
                        if(renderer.enabled && renderer.gameObject.activeInHierarchy)
                        {
                            if(bounds.HasValue)
                            {
                                // Bounds is a struct, so it is copied out, grown and written back.
                                // Calling Encapsulate on bounds.Value directly would change only a
                                // temporary copy.
                                var b = bounds.Value;
                                b.Encapsulate(renderer.bounds);
                                bounds = b;
                            }
                            else
                            {
                                bounds = renderer.bounds;
                            }
                        }
                    }
                }
            }

            return bounds;
        }
    }
}
