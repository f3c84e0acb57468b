// Part of the headless Unity engine stand-in for this project: the non-UI components and art assets, kept as silent state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Groups UI below it: interactable, alpha, raycast blocking.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    /// <summary>A legacy animation player; a played clip lasts ClipLength seconds of game time.</summary>
    public sealed class Animation : Behaviour
    {
        internal const float ClipLength = 0.5f;

        [SerializeField] private float m_PlayingUntil = -1f;

        public bool isPlaying
        {
            get { return Time.time < m_PlayingUntil; }
        }

        public bool Play()
        {
            m_PlayingUntil = Time.time + ClipLength;
            return true;
        }

        public bool Play(string animation)
        {
            return Play();
        }

        public void Stop()
        {
            m_PlayingUntil = -1f;
        }
    }

    /// <summary>A blank sound clip (no audio here).</summary>
    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }

        /// <summary>Always 0: placeholders hold no samples.</summary>
        public float length
        {
            get { return 0f; }
        }
    }

    /// <summary>A silent audio source: it only keeps its settings and whether it plays.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private bool m_Playing;
        [SerializeField] private float m_StartTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        /// <summary>Playing while looping, else for the clip's length (0 for placeholders).</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null)
                {
                    return false;
                }
                return m_Loop || Time.time < m_StartTime + m_Clip.length;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    /// <summary>Where sound would be heard from.</summary>
    public sealed class AudioListener : Behaviour
    {
    }

    /// <summary>A camera's settings; nothing is drawn.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private float m_Aspect = 16f / 9f;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_FieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                    if (first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public float aspect
        {
            get { return m_Aspect; }
            set { m_Aspect = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }
    }

    /// <summary>A colour set; a blank placeholder otherwise.</summary>
    public class Material : Object
    {
        [SerializeField] private Color m_Color = Color.white;

        internal Material()
        {
        }

        /// <summary>A copy of source (its name and colour).</summary>
        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                m_Color = source.m_Color;
            }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    /// <summary>A blank picture.</summary>
    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    /// <summary>Something drawn; here its on/off state, a unit box around its transform, and its material.</summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_SharedMaterial;
        private Material m_OwnMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>World box: centred on the transform, one unit scaled by the hierarchy's scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = new Vector3(1f, 1f, 1f);
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Vector3 s = t.localScale;
                    scale = new Vector3(scale.x * Math.Abs(s.x), scale.y * Math.Abs(s.y), scale.z * Math.Abs(s.z));
                }
                return new Bounds(transform.position, scale);
            }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_OwnMaterial = null; }
        }

        /// <summary>This renderer's own material: the first access copies the shared one, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (m_OwnMaterial == null || m_SharedMaterial != m_OwnMaterial)
                {
                    m_OwnMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                    if (m_SharedMaterial != null)
                    {
                        m_OwnMaterial.name = m_SharedMaterial.name + " (Instance)";
                    }
                    m_SharedMaterial = m_OwnMaterial;
                }
                return m_OwnMaterial;
            }
            set { m_SharedMaterial = value; m_OwnMaterial = value; }
        }
    }

    /// <summary>A renderer of a mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A particle effect; only its start colour and play state are kept.</summary>
    public sealed class ParticleSystem : Component
    {
        /// <summary>A colour or gradient; here one colour.</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private Color m_Color;

            public MinMaxGradient(Color color)
            {
                m_Color = color;
            }

            public Color color
            {
                get { return m_Color; }
                set { m_Color = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        /// <summary>The main settings; a copy still writes through to its system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.m_StartColor; }
                set { system.m_StartColor = value; }
            }
        }

        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] private bool m_Playing;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
