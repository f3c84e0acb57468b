// Part of the headless Unity engine stand-in for this project: the UI components, kept as plain state.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] private float m_FillAmount = 1f;

        [field: SerializeField] public Sprite sprite { get; set; }

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;

        // Interactable, and no enabled CanvasGroup above forbids interaction.
        public bool IsInteractable()
        {
            for (Transform t = transform; interactable && t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                {
                    return false;
                }
            }
            return interactable;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        // Clamped to the default range, 0 to 1.
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.Register(this);
                    if (m_IsOn)
                    {
                        m_Group.TurnOthersOff(this, true);
                    }
                }
            }
        }

        // In a group, turning one toggle on turns the others off, and the last one on stays on.
        public bool isOn { get => m_IsOn; set => Set(value, true); }

        internal void Set(bool value, bool notify)
        {
            bool was = m_IsOn;
            m_IsOn = value;
            // The group rule is applied even when the toggle or its group is inactive or disabled,
            // whereas Unity's Toggle applies it only when both are active and enabled.
            if (m_Group != null)
            {
                m_Group.Register(this);
                if (m_IsOn || !m_Group.Members().Exists(t => t.m_IsOn))
                {
                    m_IsOn = true;
                    m_Group.TurnOthersOff(this, notify);
                }
            }
            if (notify && was != m_IsOn)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void OnEnable()
        {
            if (m_Group != null)
            {
                m_Group.Register(this);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal void Register(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        internal void TurnOthersOff(Toggle on, bool notify) => Members().FindAll(t => t != on).ForEach(t => t.Set(false, notify));

        // The toggles still in the group (one moved to another group or destroyed leaves it).
        internal List<Toggle> Members()
        {
            m_Toggles.RemoveAll(t => t == null || t.group != this);
            return new List<Toggle>(m_Toggles);
        }
    }
}
