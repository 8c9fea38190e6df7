using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UEGUI
{
    /// <summary>
    /// Button of the game's UI: besides its click event it calls the click and pointer-down
    /// actions added by code (panel handlers, newbie guide triggers), each with the button's
    /// object. An action added twice is called once.
    /// </summary>
    public class UEButton : Button, IPointerDownHandler
    {
        private readonly List<UnityAction<GameObject>> m_listClick = new List<UnityAction<GameObject>>();
        private readonly List<UnityAction<GameObject>> m_listPointerDown = new List<UnityAction<GameObject>>();

        public void AddClickAction(UnityAction<GameObject> action)
        {
            if (action != null && !m_listClick.Contains(action))
                m_listClick.Add(action);
        }

        public void RemoveClickAction(UnityAction<GameObject> action)
        {
            m_listClick.Remove(action);
        }

        public void AddPointerDownAction(UnityAction<GameObject> action)
        {
            if (action != null && !m_listPointerDown.Contains(action))
                m_listPointerDown.Add(action);
        }

        public void RemovePointerDownAction(UnityAction<GameObject> action)
        {
            m_listPointerDown.Remove(action);
        }

        public void ClearActions()
        {
            m_listClick.Clear();
            m_listPointerDown.Clear();
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable())
                return;
            base.OnPointerClick(eventData);
            Call(m_listClick);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (!IsInteractable())
                return;
            Call(m_listPointerDown);
        }

        private void Call(List<UnityAction<GameObject>> list)
        {
            UnityAction<GameObject>[] actions = list.ToArray();
            for (int i = 0; i < actions.Length; ++i)
                actions[i](gameObject);
        }
    }

    /// <summary>Button whose label is a TextMeshPro text.</summary>
    public class UETMPButton : UEButton
    {
    }
}
