// Stand-in for UnityEngine.UI's Selectable, Button, Slider, Scrollbar and ScrollRect (the Unity engine is not available here): widget state and events, no input handling.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        [SerializeField] private Graphic m_TargetGraphic;

        // Unset, the target is the graphic on the same object, as the editor assigns it when the widget is added.
        public Graphic targetGraphic
        {
            get => m_TargetGraphic != null ? m_TargetGraphic : (gameObject != null ? GetComponent<Graphic>() : null);
            set => m_TargetGraphic = value;
        }

        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
    }

    public class Button : Selectable
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }

        [field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [System.Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [field: SerializeField] public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public float value { get => m_Value; set => Set(value); }

        // As in Unity: clamped to [minValue, maxValue]; onValueChanged only when the value changes.
        private void Set(float input)
        {
            float v = Mathf.Clamp(input, System.Math.Min(m_MinValue, m_MaxValue), System.Math.Max(m_MinValue, m_MaxValue));
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0f, 1f); }
    }

    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField] public Scrollbar verticalScrollbar { get; set; }
    }
}
