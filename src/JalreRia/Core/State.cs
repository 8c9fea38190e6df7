using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Hierarchical state. A state owns sub-states by id and runs one of them at a time: Update,
    /// LateUpdate, input and animation events are forwarded to the current sub-state, and a
    /// downward message reaches only the current sub-state. ThrowMsg_Up from a sub-state reaches
    /// its parent state.
    /// </summary>
    public class State : IMsgPipe
    {
        protected int m_nStateID = -1;
        protected State m_parent = null;
        protected State m_curSubState = null;
        protected Dictionary<int, State> m_dictSubState = null;
        protected List<State> m_listSubState = null;

        private int m_nNextSubStateID = -1;
        private int m_nLastSubStateID = -1;
        private bool m_bInited = false;

        public State() : this(-1, null)
        {
        }

        public State(int stateid, State parent = null)
        {
            m_nStateID = stateid;
            m_parent = parent;
            SetParentPipe(parent);
        }

        #region 属性
        public int StateID
        {
            get { return m_nStateID; }
        }

        public State CurSubState
        {
            get { return m_curSubState; }
        }

        /// <summary>
        /// A sub-state id to switch to on the next Update; -1 means none.
        /// </summary>
        public int NextSubStateID
        {
            get { return m_nNextSubStateID; }
            set { m_nNextSubStateID = value; }
        }

        /// <summary>
        /// Id of the sub-state that ran before the current one; -1 when there was none.
        /// </summary>
        public int LastSubStateID
        {
            get { return m_nLastSubStateID; }
        }

        public State GetParentState()
        {
            return m_parent;
        }

        public State GetSubState()
        {
            return m_curSubState;
        }

        public State GetSubState(int stateid)
        {
            State state = null;
            if (m_dictSubState != null)
                m_dictSubState.TryGetValue(stateid, out state);
            return state;
        }

        /// <summary>
        /// -1 when no sub-state runs.
        /// </summary>
        public int GetCurSubStateID()
        {
            if (m_curSubState == null)
                return -1;
            return m_curSubState.StateID;
        }
        #endregion

        #region 子状态
        /// <summary>
        /// Adds a sub-state under its id; a later state with the same id replaces the earlier one.
        /// A sub-state added after this state was initialised is initialised at once.
        /// </summary>
        public void AddSubState(State state)
        {
            if (state == null)
                return;

            if (m_dictSubState == null)
            {
                m_dictSubState = new Dictionary<int, State>();
                m_listSubState = new List<State>();
            }

            State old;
            if (m_dictSubState.TryGetValue(state.StateID, out old))
                m_listSubState.Remove(old);
            m_dictSubState[state.StateID] = state;
            m_listSubState.Add(state);

            if (state.m_parent == null)
            {
                state.m_parent = this;
                state.SetParentPipe(this);
            }

            if (m_bInited)
                state.Init();
        }

        public void AddSubState(int stateid, State state)
        {
            if (state != null)
                state.m_nStateID = stateid;
            AddSubState(state);
        }

        /// <summary>
        /// Ends the current sub-state and begins the one with stateid, passing parameter to its
        /// OnStateBegin. Returns false, keeping the current sub-state, when no such sub-state exists.
        /// </summary>
        protected virtual bool SetSubState(int stateid, object[] parameter = null)
        {
            State next = GetSubState(stateid);
            if (next == null)
            {
                LSLog.LogWarning(GetType().Name + ".SetSubState: no sub state " + stateid);
                return false;
            }

            State cur = m_curSubState;
            if (cur != null)
            {
                m_nLastSubStateID = cur.StateID;
                cur.End();
            }

            m_curSubState = next;
            if (!next.m_bInited)
                next.Init();
            next.Begin(parameter);
            return true;
        }

        protected bool SetSubState(Enum stateid, object[] parameter = null)
        {
            return SetSubState(Convert.ToInt32(stateid), parameter);
        }

        public bool GotoSubState(int stateid, object[] parameter = null)
        {
            return SetSubState(stateid, parameter);
        }

        public bool GotoSubState(Enum stateid, object[] parameter = null)
        {
            return SetSubState(Convert.ToInt32(stateid), parameter);
        }

        /// <summary>
        /// Switches the parent's current sub-state, replacing this state by a sibling. Needs a
        /// parent state.
        /// </summary>
        public bool GotoBrotherState(int stateid, object[] parameter = null)
        {
            return GetParentState().GotoSubState(stateid, parameter);
        }

        public bool GotoBrotherState(Enum stateid, object[] parameter = null)
        {
            return GetParentState().GotoSubState(stateid, parameter);
        }

        #endregion

        #region 生命周期
        /// <summary>
        /// Runs OnStateInit once.
        /// </summary>
        public virtual void Init(object parameter = null)
        {
            if (m_bInited)
                return;
            m_bInited = true;
            OnStateInit(parameter);
        }

        public void Begin(object[] parameter)
        {
            OnStateBegin(parameter);
        }

        /// <summary>
        /// Ends the running sub-state first, then this state.
        /// </summary>
        public void End()
        {
            if (m_curSubState != null)
            {
                m_nLastSubStateID = m_curSubState.StateID;
                State cur = m_curSubState;
                m_curSubState = null;
                cur.End();
            }
            OnStateEnd();
        }

        public void Update()
        {
            if (m_nNextSubStateID != -1)
            {
                int nNext = m_nNextSubStateID;
                m_nNextSubStateID = -1;
                SetSubState(nNext, null);
            }
            OnUpdate();
            if (m_curSubState != null)
                m_curSubState.Update();
        }

        public void LateUpdate()
        {
            OnLateUpdate();
        }

        /// <summary>
        /// Init with a parameter; the default ignores it and runs OnStateInit().
        /// </summary>
        protected virtual void OnStateInit(object parameter)
        {
            OnStateInit();
        }

        /// <summary>
        /// Initialises the sub-states added so far.
        /// </summary>
        protected virtual void OnStateInit()
        {
            if (m_listSubState == null)
                return;
            State[] states = m_listSubState.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                if (!states[i].m_bInited)
                    states[i].Init();
            }
        }

        protected virtual void OnStateBegin(object[] parameter)
        {
        }

        protected virtual void OnStateEnd()
        {
        }

        /// <summary>
        /// This state's own frame work; Update runs the current sub-state after it.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnLateUpdate()
        {
            if (m_curSubState != null)
                m_curSubState.LateUpdate();
        }

        protected virtual void OnStateDestroy()
        {
        }

        /// <summary>
        /// Destroys every sub-state, then this state.
        /// </summary>
        public override void Destroy()
        {
            if (m_listSubState != null)
            {
                State[] states = m_listSubState.ToArray();
                for (int i = 0; i < states.Length; i++)
                    states[i].Destroy();
                m_listSubState.Clear();
                m_dictSubState.Clear();
            }
            m_curSubState = null;
            OnStateDestroy();
            base.Destroy();
        }
        #endregion

        #region 输入与动画事件
        public virtual void OnKeyDown(object obj)
        {
            if (m_curSubState != null)
                m_curSubState.OnKeyDown(obj);
        }

        public virtual void DirectInput(LSVector dir, bool bIsRun)
        {
            if (m_curSubState != null)
                m_curSubState.DirectInput(dir, bIsRun);
        }

        public virtual void DirectInput(Vector3 dir, bool bIsRun)
        {
            if (m_curSubState != null)
                m_curSubState.DirectInput(dir, bIsRun);
        }

        public virtual void OnAnimationEvent(AniEventType type, object[] obj)
        {
            if (m_curSubState != null)
                m_curSubState.OnAnimationEvent(type, obj);
        }

        public virtual void OnAnimateEnd(string strName)
        {
            if (m_curSubState != null)
                m_curSubState.OnAnimateEnd(strName);
        }
        #endregion

        /// <summary>
        /// A downward message reaches pipes plugged into this state and the current sub-state.
        /// </summary>
        protected override void GetChildPipes(List<IMsgPipe> listPipe)
        {
            base.GetChildPipes(listPipe);
            if (m_curSubState != null)
                listPipe.Add(m_curSubState);
        }
    }
}
