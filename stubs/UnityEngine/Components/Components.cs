// Part of the headless Unity engine stand-in for this project: the non-UI components and art assets, kept as silent state.
using System;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    // A legacy animation player; a played clip lasts half a second of game time.
    public sealed class Animation : Behaviour
    {
        [SerializeField] private float m_PlayingUntil = -1f;

        public bool isPlaying => Time.time < m_PlayingUntil;

        public bool Play(string animation = null)
        {
            m_PlayingUntil = Time.time + 0.5f;
            return true;
        }
    }

    // A blank sound clip: it holds no samples.
    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    // A silent audio source: it only keeps its settings and whether it plays.
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Playing;

        [field: SerializeField] public AudioClip clip { get; set; }

        [field: SerializeField] public float pitch { get; set; } = 1f;

        [field: SerializeField] public bool loop { get; set; }

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        // Clips last 0 s here, so only a looping source goes on playing.
        public bool isPlaying => m_Playing && loop && clip != null;

        public void Play() => m_Playing = true;

        public void Stop() => m_Playing = false;
    }

    public sealed class AudioListener : Behaviour
    {
    }

    // A camera's settings; nothing is drawn.
    public sealed class Camera : Behaviour
    {
        [field: SerializeField] public int cullingMask { get; set; } = -1;

        [field: SerializeField] public float orthographicSize { get; set; } = 5f;

        [field: SerializeField] public bool orthographic { get; set; }

        public float aspect => 16f / 9f;
    }

    public class Material : Object
    {
        [SerializeField] private Color m_Color = Color.white;

        internal Material()
        {
        }

        // A copy of source's name and colour.
        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                m_Color = source.m_Color;
            }
        }

        public Color color { get => m_Color; set => m_Color = value; }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    // Something drawn; here its on/off state, a unit box around its transform, and its material.
    public class Renderer : Component
    {
        [SerializeField] private Material m_SharedMaterial;
        private Material m_OwnMaterial;

        [field: SerializeField] public bool enabled { get; set; } = true;

        // Centred on the transform, one unit scaled by the hierarchy's scale.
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

        // The renderer's own material: the first access copies the shared one, as Unity does.
        public Material material
        {
            get
            {
                if (m_OwnMaterial == null || m_SharedMaterial != m_OwnMaterial)
                {
                    m_OwnMaterial = new Material(m_SharedMaterial);
                    if (m_SharedMaterial != null)
                    {
                        m_OwnMaterial.name = m_SharedMaterial.name + " (Instance)";
                    }
                    m_SharedMaterial = m_OwnMaterial;
                }
                return m_OwnMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable
    }

    // A particle effect: its start colour, and how long it plays (from each enable, as playOnAwake does) before its stop action.
    // A Behaviour here, unlike Unity's Component, so that the engine sends it OnEnable.
    public sealed class ParticleSystem : Behaviour
    {
        public struct MinMaxGradient
        {
            [SerializeField] private Color m_Color;

            public Color color => m_Color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { m_Color = color };
        }

        // The main settings; a copy still writes through to its system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxGradient startColor { get => system.m_StartColor; set => system.m_StartColor = value; }

            public float duration { get => system.m_Duration; set => system.m_Duration = value; }

            public ParticleSystemStopAction stopAction { get => system.m_StopAction; set => system.m_StopAction = value; }
        }

        [SerializeField] private MinMaxGradient m_StartColor = Color.white;
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private ParticleSystemStopAction m_StopAction;
        private float m_StopTime = float.PositiveInfinity;

        public MainModule main => new MainModule(this);

        private void OnEnable() => m_StopTime = Time.time + m_Duration;

        private void Update()
        {
            if (Time.time + 1e-4f >= m_StopTime) // slack for float time
            {
                m_StopTime = float.PositiveInfinity;
                if (m_StopAction == ParticleSystemStopAction.Disable)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
