/*
 * Shows the chosen tank model in a preview scene. It spins the model on its own, lets mouse drags
 * turn it, and keeps an orthographic camera framed on it. Start waits for ProgressManager, then
 * loads the saved tank through LoadModelForTankIndex, which calls ChangeTankModel to swap the
 * child model and reapply the saved decoration. Update reframes the camera every frame and, while
 * spinning, advances the y angle. Drags must run BeginDrag, then DragRotation, then EndDrag. The
 * colour and decoration setters use the display captured by ChangeTankModel, so a model must be
 * loaded before they are called.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using TanksMP;

namespace Assets.Scripts.UI
{
    public class TankPreview : Singleton<TankPreview>
    {
        /// <summary>
        /// Camera whose orthographic size and position ResizeCamera drives; when unassigned, Awake
        /// skips the offset setup and ResizeCamera does nothing.
        /// </summary>
        [SerializeField] protected Camera m_TankDrawingCamera;

        /// <summary>
        /// Degrees of turn per unit of mouse x movement while dragging; with 0.5, a 100-unit drag
        /// turns the tank 50 degrees.
        /// </summary>
        [SerializeField] protected float m_XRotationFactor = 0.5f;
        [SerializeField] protected float m_XAnimatingRotationSpeed = 20f;

        /// <summary>
        /// Added to the computed half-height so the tank never touches the frame edges.
        /// </summary>
        [SerializeField] protected float m_CameraSizePadding = 0.2f;
        [SerializeField] protected float m_CamMovementSmoothing = 2f;
        [SerializeField] protected float m_CamSizeSmoothing = 1f;
        /// <summary>
        /// Blend weight for the camera target: 0.3 takes 30% from this pivot's position and 70%
        /// from the tank bounds centre.
        /// </summary>
        [SerializeField] protected float m_TankOffsetFactor = 0.3f;

        /// <summary>
        /// Holds the angle from Awake until BeginDrag replaces it with the angle at drag start,
        /// which DragRotation adds the mouse delta to.
        /// </summary>
        private float m_StartingYRotation;

        /// <summary>
        /// Camera position relative to its target, measured once in Awake and added back to the
        /// smoothed target every frame.
        /// </summary>
        private Vector3 m_CameraOffset;
        private Vector3 m_CurrentCamTarget;
        private Vector3 m_CamTargetVel;
        private float m_CamSizeVel;

        private bool m_IsAutomaticallySpinning = true;
        /// <summary>
        /// Either 1 or -1, set by EndDrag from the drag's sign; Update multiplies the spin speed by
        /// it.
        /// </summary>
        private float m_YRotationDirection = 1f;

        private GameObject _currentTank;
        private PlayerDisplay _tankDisplay;
        /// <summary>
        /// Decoration index that ChangeTankModel reapplies to each newly loaded model.
        /// </summary>
        private int _currentTankDecaration;

        // Use this for setting y rotation
        private void SetYRotation(float y)
        {
            // Keeps the current x and z Euler angles and replaces only the y angle.
            transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, y, transform.rotation.eulerAngles.z));
        }

        //Used to set up the camera, lighting, etc
        protected override void Awake()
        {
            base.Awake();
            m_StartingYRotation = transform.rotation.eulerAngles.y;

            if (m_TankDrawingCamera != null)
            {
                m_CurrentCamTarget = transform.position;
                // Keeps only the part of the camera-to-pivot vector that lies along the camera's
                // forward axis, so the camera sits on its own view line through the target.
                m_CameraOffset = m_TankDrawingCamera.transform.forward * Vector3.Dot(m_TankDrawingCamera.transform.position - m_CurrentCamTarget,
                    m_TankDrawingCamera.transform.forward);
            }
        }

        // Using for load current settings
        private IEnumerator Start()
        {
            // Waits one frame per pass until ProgressManager reports it is initialised, because
            // the selection and unlock data come from it.
            while (!ProgressManager.Instance.IsInitialized())
            {
                yield return null;
            }

            var testIndex = ProgressManager.Instance.SelectedTank;
            _currentTankDecaration = ProgressManager.Instance.SelectedTankDecoration;
            // A saved tank that is not unlocked is replaced by index 0, both in the preview and in
            // the saved selection.
            if (!ProgressManager.Instance.IsTankUnlocked(testIndex))
            {
                testIndex = 0;
                ProgressManager.Instance.SelectedTank = 0;
            }
            LoadModelForTankIndex(testIndex);
        }

        // Using for spinning and size scaling
        private void Update()
        {
            ResizeCamera();
            if (m_IsAutomaticallySpinning)
            {
                // Subtracts, so a direction of 1 lowers the y angle; at 20 degrees per second and
                // 60 frames per second that is about 0.33 degrees per frame.
                var yRotation = transform.rotation.eulerAngles.y - m_XAnimatingRotationSpeed * Time.deltaTime * m_YRotationDirection;
                SetYRotation(yRotation);
            }
        }

        // Start rorate tank by mouse
        public void BeginDrag()
        {
            m_IsAutomaticallySpinning = false;
            m_StartingYRotation = transform.rotation.eulerAngles.y;
        }

        // Rorate tank by mouse
        public void DragRotation(float startMouseX, float currentMouseX)
        {
            // Example: start angle 90, factor 0.5, mouse moving from x 300 to 200 gives 90 + 0.5 *
            // 100 = 140.
            var yRotaion = m_StartingYRotation + m_XRotationFactor * (startMouseX - currentMouseX);
            SetYRotation(yRotaion);
        }

        // End rorate tank by mouse
        public void EndDrag(float startMouseX, float currentMouseX)
        {
            m_IsAutomaticallySpinning = true;
            // Mathf.Sign returns 1 for zero, so a click with no movement resumes spinning with
            // direction 1; otherwise the spin continues the way the drag turned.
            m_YRotationDirection = Mathf.Sign(currentMouseX - startMouseX);
        }

        // Load tank model for index from library
        public void LoadModelForTankIndex(int definitionIndex)
        {
            TankTypeDefinition tankData = Singleton<TanksLibrary>.Instance.GetTankDataForIndex(definitionIndex);
            ChangeTankModel(tankData.DisplayPrefab);
        }

        // Load tank decoration for index from library
        public void LoadDecorationForIndex(int definitionIndex, int materialIndex)
        {
            // Stays -1 only when no colour of this decoration is unlocked.
            int req = -1;
            if (ProgressManager.Instance.IsColourUnlockedForDecoration(definitionIndex, materialIndex))
            {
                req = materialIndex;
            }
            else
            {
                // The requested colour is locked, so the first unlocked colour index is chosen and
                // saved as this decoration's selection.
                var quantity = Singleton<TanksLibrary>.Instance.GetMaterialQuantityForIndex(definitionIndex);
                for (int i = 0; i < quantity; i++)
                {
                    if (ProgressManager.Instance.IsColourUnlockedForDecoration(definitionIndex, i))
                    {
                        ProgressManager.Instance.SetSelectedMaterialForDecoration(definitionIndex, i);
                        req = i;
                        break;
                    }
                }

                // No colour is unlocked, so the saved decoration and its material fall back to 0,
                // and decoration 0 is shown with material index -1.
                if (req < 0)
                {
                    ProgressManager.Instance.SelectedTankDecoration = 0;
                    ProgressManager.Instance.SetSelectedMaterialForDecoration(definitionIndex, 0);
                    definitionIndex = 0;
                    req = -1;
                }
            }
            _tankDisplay.SetTankDecoration(definitionIndex, req, true);
        }

        // Change current tank model with old mesh destruction
        public void ChangeTankModel(GameObject newModel)
        {
            // Removes only the first child; Destroy takes effect at the end of the frame, so the
            // old model still exists until then.
            if (transform.childCount > 0)
            {
                var child = transform.GetChild(0);
                if (child != null)
                {
                    Destroy(child.gameObject);
                }
            }
            // The model is spawned at the pivot's world pose. Because SetParent keeps the world
            // transform, that pose survives the parenting.
            var model = Instantiate(newModel, transform.position, transform.rotation);
            // The prefab needs a Player component; its display becomes the target for later colour
            // and decoration calls.
            Player player = model.GetComponent<Player>();
            _tankDisplay = player.Display;
            player.PrepareForPreview();
            model.transform.localScale = transform.localScale;
            model.transform.SetParent(transform, true);

            _currentTank = model;

            var pManager = ProgressManager.Instance;
            if (pManager != null)
            {
                // Reapplies the current decoration, together with its saved material, to the new
                // model.
                LoadDecorationForIndex(_currentTankDecaration, pManager.GetSelectedMaterialForDecoration(_currentTankDecaration));
            }
        }

        // Calculate tank size for camera
        private void ResizeCamera()
        {
            if (m_TankDrawingCamera != null && _currentTank != null)
            {
                var currentRotation = transform.rotation.eulerAngles.y;
                // Measures at a fixed 180 degree yaw so the framing does not wobble as the tank
                // spins; the angle is restored at the end of the same call.
                SetYRotation(180f);

                var tankBounds = GetTankBounds();
                // Inverse aspect turns a width into the matching height; at 16:9 it is about
                // 0.5625.
                var aspect = 1f / m_TankDrawingCamera.aspect;
                // The diagonal of the x/z footprint covers the tank's width at any yaw.
                var horizSize = new Vector2(tankBounds.size.x, tankBounds.size.z).magnitude;

                var height = tankBounds.size.y;
                var vertVector = m_TankDrawingCamera.transform.TransformVector(new Vector3(0f, height, 0f));
                vertVector.z = 0f;

                var vertSize = vertVector.magnitude;
                // Half of the larger extent, because orthographicSize is half the view height.
                // Example: diagonal 4 gives 4 * 0.5625 = 2.25 and height 1.5 stays 1.5; the
                // larger, 2.25, halves to 1.125, and padding 0.2 makes a target of 1.325.
                var requiredSize = Mathf.Max(horizSize * aspect, vertSize) * 0.5f;

                m_TankDrawingCamera.orthographicSize = Mathf.SmoothDamp(m_TankDrawingCamera.orthographicSize, requiredSize + m_CameraSizePadding,
                    ref m_CamSizeVel, m_CamSizeSmoothing);

                Vector3 camTarget = transform.position * m_TankOffsetFactor + tankBounds.center * (1f - m_TankOffsetFactor);
                // The camera target is pinned to world x = 0.
                camTarget.x = 0f;
                // SmoothDamp keeps its velocity in a field between frames, so the camera eases
                // toward the target instead of jumping.
                m_CurrentCamTarget = Vector3.SmoothDamp(m_CurrentCamTarget, camTarget, ref m_CamTargetVel, m_CamMovementSmoothing);
                m_TankDrawingCamera.transform.position = m_CurrentCamTarget + m_CameraOffset;

                SetYRotation(currentRotation);
            }
        }

        // Get bounds information for tank mesh
        public Bounds GetTankBounds()
        {
            // Nullable so the first qualifying renderer seeds the bounds and later ones are
            // encapsulated into it.
            Bounds? encapsulatingBounds = null;

            MeshRenderer[] renderers = _currentTank.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                var renderer = renderers[i];
                if (renderer.enabled && renderer.gameObject.activeInHierarchy)
                {
                    var rendererBounds = renderer.bounds;
                    // Skips renderers that are flat along any axis.
                    if (rendererBounds.size.x > 0f && rendererBounds.size.y > 0f && rendererBounds.size.z > 0f)
                    {
                        if (encapsulatingBounds != null)
                        {
                            var newBounds = encapsulatingBounds.Value;
                            newBounds.Encapsulate(rendererBounds);
                            encapsulatingBounds = newBounds;
                        }
                        else
                        {
                            encapsulatingBounds = renderer.bounds;
                        }
                    }
                }
            }
            // If no enabled, active renderer with volume exists, reading Value on the empty
            // nullable throws InvalidOperationException.
            return encapsulatingBounds.Value;
        }

        // Set color with save to data optroins
        public void SetTankColor(int index, bool saveToData)
        {
            if (saveToData)
            {
                // Saving is optional so a caller can show a colour without storing it.
                ProgressManager.Instance.SetTankColor(index);
            }

            _tankDisplay.SetColor(index);
        }

        // Set decorate color with save to data optroins
        public void SetTankDecoration(int index, bool saveToData)
        {
            if (saveToData)
            {
                ProgressManager.Instance.SelectedTankDecoration = index;
            }

            // A negative saved material index is shown as material 0.
            var matIndex = ProgressManager.Instance.GetSelectedMaterialForDecoration(index);
            if (matIndex < 0)
            {
                matIndex = 0;
            }

            _tankDisplay.SetTankDecoration(index, matIndex, true);
            // Stored so the next model loaded by ChangeTankModel shows this decoration.
            _currentTankDecaration = index;
        }
    }
}
