// Stand-in for UnityEngine.UI (Unity UI): Selectable, Button, Slider.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// True while the control is active and takes input.
        /// </summary>
        public virtual bool IsInteractable()
        {
            // Parent CanvasGroups are not consulted here, unlike Unity, where a CanvasGroup with
            // interactable off makes its child controls not interactable.
            return m_Interactable && IsActive();
        }
    }

    /// <summary>
    /// A click on an interactable button runs onClick.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Any pointer button runs onClick here, while Unity's Button reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    /// <summary>
    /// A value between minValue and maxValue. A change of value runs onValueChanged.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}
