/*
 * Routes a left click (in the Windows or macOS editor, or a WebGL player) or each active touch (on
 * other platforms) to the registered pick handler under the pointer. Update picks the input path
 * by platform, and both paths end in FindPickingHandler. That method first casts a ray through the
 * UI camera and gives up on any hit. Otherwise it casts through the scene camera, climbs to a
 * BoundEntity and searches the registered list for a matching handler. Initialized must run before
 * any registration, because it creates the list.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;

namespace JalreRia
{
    class EntityTouchPickControl: IMsgPipe
    {
        /// <summary>
        /// Holds registered handlers in registration order, with no duplicates. It stays null until
        /// Initialized runs, so RegisterPickHandler and UnRegisterPickHandler would throw before
        /// then.
        /// </summary>
        public List<EntityTouchPickHandler> m_PickEntityList;
        public bool Initialized()
        {
            // Each call replaces the list, dropping any handlers registered earlier.
            m_PickEntityList = new List<EntityTouchPickHandler>();
            return true;
        }
        public void Update()
        {
            // mouse control
            if (Application.platform == RuntimePlatform.WindowsEditor || 
                Application.platform == RuntimePlatform.OSXEditor || 
                Application.platform == RuntimePlatform.WebGLPlayer)
            {
                MouseInScreen();
            }
            else 
            {
                TouchInScreen();
            }
        }

        public void MouseInScreen()
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnLButtonDown(Input.mousePosition);
            }
        }
        public void OnLButtonDown(Vector3 pos)
        {
            EntityTouchPickHandler pickHandler = FindPickingHandler(pos);
            if (pickHandler != null)
            {
                pickHandler.OnMouseLButtonDown();
            }
        }
        /// <summary>
        /// The handler is looked up again for each touch on each frame. OnTouchIn therefore fires
        /// every frame the touch sits over an entity, in any phase, and OnTouchEnd fires only in
        /// the frame whose phase is Ended.
        /// </summary>
        public void OnTouchIn(Vector3 pos, Touch touch)
        {
            EntityTouchPickHandler pickHandler = FindPickingHandler(pos);
            if (pickHandler != null)
            {
                pickHandler.OnTouchIn();
                if (touch.phase == TouchPhase.Ended)
                {
                    pickHandler.OnTouchEnd();
                }
            }
        }
        public void TouchInScreen()
        {
            for (int i=0;i<Input.touchCount;i++) 
            {
                Touch touch = Input.GetTouch(i);
                OnTouchIn(touch.position, touch);
            }
        }
        public EntityTouchPickHandler FindPickingHandler(Vector3 pos)
        {
            EntityTouchPickHandler pickHandler = null;

            if (!CameraManager.Instance.IsValid)
                return null;

            Ray ray = UICamera.currentCamera.ScreenPointToRay(pos);
			RaycastHit hit1;
            // Any collider hit along the UI camera ray blocks picking of world entities, and the
            // handler is still null here.
            if (Physics.Raycast(ray, out hit1))
            {
                return pickHandler;
            }


            ray = CameraManager.Instance.MakeScreenPointToRay(pos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // GetComponentInParent also checks ancestors, so a hit on a child collider
                // resolves to the BoundEntity that owns it.
                BoundEntity pickEntity = hit.transform.GetComponentInParent<BoundEntity>();
                if (pickEntity == null) return pickHandler;
                
                for(int i = 0; i < m_PickEntityList.Count; i++)
                {
                    // The first registered handler whose Equals accepts the hit entity wins, and
                    // the rest are not checked.
                    if (m_PickEntityList[i].Equals(pickEntity.entity))
                    {
                        pickHandler = m_PickEntityList[i];
                        break;
                    }
                }
            }
            
            return pickHandler;
        }
        public void RegisterPickHandler(EntityTouchPickHandler handler)
        {
            if (!m_PickEntityList.Contains(handler))
            {
                m_PickEntityList.Add(handler);
            }
        }
        public void UnRegisterPickHandler(EntityTouchPickHandler handler)
        {
            if (m_PickEntityList.Contains(handler))
            {
                m_PickEntityList.Remove(handler);
            }
        }
        public void UnLoad()
        {
            m_PickEntityList.Clear();
        }
    }
}
