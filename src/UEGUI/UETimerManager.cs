/*
 * Holds actions to run after a delay in unscaled time, so paused or slowed game time does not hold
 * them back. DelayInvoke queues an entry with its remaining seconds, CancelInvoke drops every
 * entry holding that delegate, and each Update subtracts the frame's unscaled time and runs the
 * entries that reach zero. The instance is made on first access on an object kept across scene
 * loads, and OnDestroy clears the static field so the next access makes a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UEGUI
{
    /// <summary>
    /// Delayed calls of the UI: DelayInvoke calls an action after the given seconds (unscaled
    /// time), on the game thread in a later frame. It lives on a hidden object made on first use.
    /// </summary>
    public class UETimerManager : MonoBehaviour
    {
        private static UETimerManager s_Instance;

        public static UETimerManager Instance
        {
            get
            {
                // Unity's null check is also true for a destroyed component, so a destroyed
                // instance is replaced here.
                if (s_Instance == null)
                {
                    GameObject obj = new GameObject("UETimerManager");
                    DontDestroyOnLoad(obj);
                    s_Instance = obj.AddComponent<UETimerManager>();
                }
                return s_Instance;
            }
        }

        private class DelayCall
        {
            public float fTime;
            public Action action;
        }

        private readonly List<DelayCall> m_listCall = new List<DelayCall>();

        public void DelayInvoke(float fSeconds, Action action)
        {
            if (action == null)
                return;
            DelayCall call = new DelayCall();
            call.fTime = fSeconds;
            call.action = action;
            m_listCall.Add(call);
        }

        public void CancelInvoke(Action action)
        {
            m_listCall.RemoveAll(c => c.action == action);
        }

        protected virtual void Update()
        {
            if (m_listCall.Count == 0)
                return;
            float dt = Time.unscaledDeltaTime;
            // Iterating a copy lets actions call DelayInvoke or CancelInvoke without breaking the
            // loop; entries added during the loop are first counted down next frame.
            DelayCall[] calls = m_listCall.ToArray();
            for (int i = 0; i < calls.Length; ++i)
            {
                calls[i].fTime -= dt;
                // A delay of 0 or less runs on the next Update; 0.5 s at about 0.0167 s per frame
                // runs on the 30th frame.
                if (calls[i].fTime > 0f)
                    continue;
                m_listCall.Remove(calls[i]);
                calls[i].action();
            }
        }

        protected virtual void OnDestroy()
        {
            if (s_Instance == this)
                s_Instance = null;
        }
    }
}
