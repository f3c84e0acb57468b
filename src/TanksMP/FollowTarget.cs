/*
 * Moves the camera rig each frame toward a point ahead of the followed target while keeping the
 * rig's own height. It can also hide or show the respawn layers in the camera's culling mask.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace TanksMP
{
    // Makes the camera follow the local player
    public class FollowTarget : MonoBehaviour
    {
        public LayerMask respawnMask; // Mask used when a respawning new player

        public Camera Camera;

        [HideInInspector]
        public Transform target; // The target we follow
        [HideInInspector]
        public Transform camTransform; // Our own transform
        public float distance = 10f; // The distance we follow
        public float height = 5f; // Height above the ground
        
        [SerializeField]
        protected float m_ForwardThreshold = 5.0f;
        [SerializeField]
        protected float m_DampTime = 0.2f;

        private Vector3 m_MoveVelocity;

        private void Start()
        {
            camTransform = transform; // Set reference
            // The child audio listener is placed distance units in front of the camera, along its
            // forward axis.
            Transform audioT = GetComponentInChildren<AudioListener>().transform;
            audioT.position = transform.position + transform.forward * distance;
        }

        private void Update()
        {
            FollowTank();
        }

        private void FollowTank()
        {
            if (!target)
            {
                return;
            }
            
            Vector3 targetPos = target.position;

            // Only x and z follow the target; e.g. a target at (10, 0, 4) facing +z with a
            // threshold of 5 gives the destination (10, rig height, 9).
            Vector3 dest = new Vector3(targetPos.x, transform.position.y, targetPos.z);
            dest = dest + (m_ForwardThreshold * target.forward)*1f;
            // Unscaled delta time keeps the camera moving when Time.timeScale is slowed or zero.
            transform.position = Vector3.SmoothDamp(transform.position, dest, ref m_MoveVelocity, m_DampTime, Mathf.Infinity, Time.unscaledDeltaTime);
        }

        private void LateUpdate()
        {
        }

        public void HideMask(bool shouldHide)
        {
            if (shouldHide)
            {
                // Clearing the respawn bits stops the camera from drawing those layers, and OR-ing
                // them back restores them without touching any other layer.
                Camera.cullingMask &= ~respawnMask.value;
            }
            else
            {
                Camera.cullingMask |= respawnMask.value;
            }
             
        }
    }
}
