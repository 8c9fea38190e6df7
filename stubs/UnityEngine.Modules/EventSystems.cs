// Stand-in for UnityEngine.EventSystems (Unity UI event system): EventSystem (dispatches the host's pointer events
// to the handlers of a named object), event data, handlers, EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>
    /// Base of the UI components: a MonoBehaviour that counts as active while enabled on an
    /// active object.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        private GameObject m_Selected;

        public static EventSystem current
        {
            get { return s_Current; }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_Selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only stores the object; Unity also sends deselect to the old selection and select to
            // the new one.
            m_Selected = selected;
        }

        /// <summary>
        /// The active object whose path in the hierarchy ends with the given path ("bottomleft",
        /// "UIJoystickCity_/bottomleft"); the one the input module's raycast would hit. Null if none.
        /// </summary>
        public static GameObject FindTarget(string path)
        {
            foreach (GameObject go in GameObject.LiveSnapshot())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                string full = go.name;
                for (Transform t = go.transform.parent; t != null; t = t.parent)
                {
                    full = t.name + "/" + full;
                }
                if (full == path || full.EndsWith("/" + path))
                {
                    return go;
                }
            }
            return null;
        }

        private PointerEventData m_Pointer;
        private GameObject m_Dragging;

        /// <summary>A press on target at a screen position: IPointerDownHandler of the target or its nearest parent that has one.</summary>
        public void PointerDown(GameObject target, Vector2 position)
        {
            m_Pointer = new PointerEventData(this);
            m_Pointer.position = position;
            m_Pointer.pressPosition = position;
            m_Pointer.pointerEnter = target;
            // When no down handler exists, Unity presses the object's click handler rather than
            // the target itself; Unity also sends InitializePotentialDrag here, which this stub
            // never sends.
            m_Pointer.pointerPress = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(m_Pointer)) ?? target;
            m_Dragging = null;
        }

        /// <summary>The pressed pointer moves: IBeginDragHandler once, then IDragHandler.</summary>
        public void PointerDrag(Vector2 position)
        {
            if (m_Pointer == null)
            {
                return;
            }
            m_Pointer.delta = position - m_Pointer.position;
            m_Pointer.position = position;
            // The drag starts on the first move here; Unity waits until the pointer passes the
            // pixel drag threshold, then sends BeginDrag and Drag only to the drag handler it
            // found at press time.
            if (m_Dragging == null)
            {
                m_Pointer.dragging = true;
                m_Dragging = m_Pointer.pointerEnter;
                ExecuteHierarchy<IBeginDragHandler>(m_Dragging, h => h.OnBeginDrag(m_Pointer));
            }
            ExecuteHierarchy<IDragHandler>(m_Dragging, h => h.OnDrag(m_Pointer));
        }

        /// <summary>
        /// The pressed pointer is released: IPointerUpHandler on the pressed object, IEndDragHandler
        /// after a drag, else IPointerClickHandler when released over the pressed object.
        /// </summary>
        public void PointerUp(Vector2 position)
        {
            if (m_Pointer == null)
            {
                return;
            }
            PointerEventData data = m_Pointer;
            m_Pointer = null;
            data.delta = position - data.position;
            data.position = position;
            ExecuteHierarchy<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (m_Dragging != null)
            {
                // Unity first sends Drop up the hierarchy from the object under the release point;
                // this stub sends none.
                ExecuteHierarchy<IEndDragHandler>(m_Dragging, h => h.OnEndDrag(data));
                m_Dragging = null;
            }
            else
            {
                data.clickCount = 1;
                // Here every release without a drag clicks the pressed target with clickCount 1;
                // Unity clicks only when released over the pressed object, and it counts quick
                // repeated clicks.
                ExecuteHierarchy<IPointerClickHandler>(data.pointerEnter, h => h.OnPointerClick(data));
            }
        }

        /// <summary>A tap on target (a Button's click): press and release in place.</summary>
        public void Click(GameObject target, Vector2 position)
        {
            PointerDown(target, position);
            PointerUp(position);
        }

        /// <summary>
        /// Like ExecuteEvents.ExecuteHierarchy: from target up, the first object with an active
        /// handler of type T gets the event on each such handler; returns that object or null.
        /// </summary>
        private static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> handle) where T : class, IEventSystemHandler
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    T handler = c as T;
                    Behaviour behaviour = c as Behaviour;
                    if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                    {
                        try
                        {
                            handle(handler);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                        handled = true;
                    }
                }
                if (handled)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        protected virtual void OnEnable()
        {
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        protected virtual void OnDisable()
        {
            // Unity then makes the next enabled EventSystem current; here current stays null until
            // another EventSystem is enabled.
            if (s_Current == this)
            {
                s_Current = null;
            }
        }
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;
        private bool m_Used;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public bool used
        {
            get { return m_Used; }
        }

        public void Use()
        {
            m_Used = true;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set
            {
                if (m_EventSystem != null)
                {
                    m_EventSystem.SetSelectedGameObject(value);
                }
            }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>
        /// Defaults to 0 here; Unity's constructor sets -1.
        /// </summary>
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    /// <summary>
    /// Runs the callbacks of every entry whose eventID matches the pointer event it receives.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get
            {
                if (m_Delegates == null)
                {
                    m_Delegates = new List<Entry>();
                }
                return m_Delegates;
            }
            set { m_Delegates = value; }
        }

        /// <summary>
        /// Only the eight pointer and drag events below reach this; Unity's EventTrigger also
        /// handles drop, scroll, selection, move, submit and cancel.
        /// </summary>
        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerEnter, eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerExit, eventData);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.BeginDrag, eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.Drag, eventData);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.EndDrag, eventData);
        }
    }
}
