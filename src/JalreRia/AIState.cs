/*
 * AIState is a state-machine node tied to one AI_System. Only the root keeps the AI_System
 * reference, and every deeper state reaches the system and its entity by walking parent links up
 * to the root. Switching sub-states is extended so that a caller can name a state several levels
 * down: each level activates the child that holds it, then hands the request one level lower.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    public class AIState : State
    {
        /// <summary>
        /// Root constructor: the base State gets its default id and no parent, so this state's
        /// _baseAISystem is the one that GetEntity and GetAISystem return for the whole tree.
        /// </summary>
        public AIState(AI_System baseAISystem) : base()
        {
            _baseAISystem = baseAISystem;
        }

        /// <summary>
        /// The defaults (-1 and no parent) match the -1 that GetSubStateID reports for "no
        /// sub-state".
        /// </summary>
        public AIState(int stateid = -1, State parent = null, AI_System baseAISystem = null) : base(stateid, parent)
        {
            _baseAISystem = baseAISystem;
        }

        /// <summary>
        /// Only records NextSubStateID; no switch happens in this call.
        /// </summary>
        public void SetNextSubState(int stateid)
        {
            NextSubStateID = stateid;
        }

        /// <summary>
        /// Routes through the overridden SetSubState, so nested ids are resolved as well as direct
        /// children.
        /// </summary>
        public bool GotoSubState(int stateid)
        {
            return SetSubState(stateid);
        }

        public bool GotoSubState(int stateid, object[] command)
        {
            return SetSubState(stateid, command);
        }

        /// <summary>
        /// Callers also name a state further down (the intention's strike, under engage and
        /// assault): the sub-state that holds it, the running one first, runs (begun unless it
        /// runs already) and goes on to it.
        /// </summary>
        protected override bool SetSubState(int stateid, object[] parameter = null)
        {
            // The search runs only when stateid is not a direct child and children exist.
            // Otherwise the base class handles the id as given.
            if (GetSubState(stateid) == null && m_listSubState != null)
            {
                // A copy is taken so that putting the running sub-state first leaves
                // m_listSubState unchanged.
                List<State> listSub = new List<State>(m_listSubState);
                // Putting the running child first means an id that several branches hold is
                // reached through the active branch. If that child is checked again later in the
                // loop, it gives the same answer.
                if (m_curSubState != null)
                    listSub.Insert(0, m_curSubState);
                foreach (State sub in listSub)
                {
                    AIState holder = sub as AIState;
                    if (holder == null || !holder.HoldsState(stateid))
                        continue;
                    // The holder is switched to at this level only if it is not running already.
                    // If that switch fails, the whole request returns false and nothing deeper is
                    // tried.
                    if (m_curSubState != holder && !base.SetSubState(holder.StateID, null))
                        return false;
                    // Recursion: the holder repeats this search one level down. Example: root →
                    // Engage → Strike. Root finds Engage holds Strike, switches to Engage, then
                    // Engage finds Strike as a direct child and switches to it with the original
                    // parameter.
                    return holder.SetSubState(stateid, parameter);
                }
            }
            return base.SetSubState(stateid, parameter);
        }

        /// <summary>True when stateid is a sub-state of this state or deeper (each set up to see its own).</summary>
        private bool HoldsState(int stateid)
        {
            // Init is called on every state the search visits, before that state's own children
            // are inspected.
            Init();
            if (GetSubState(stateid) != null)
                return true;
            if (m_listSubState != null)
            {
                foreach (State sub in m_listSubState)
                {
                    // Depth-first over every AIState child, so the cost grows with the size of the
                    // subtree.
                    if (sub is AIState && ((AIState)sub).HoldsState(stateid))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a parent: on the root, GetParent() is null.
        /// </summary>
        public bool GotoBrotherState(int stateid)
        {
            return GetParent().GotoSubState(stateid, null);
        }

        public bool GotoBrotherState(int stateid, object[] command)
        {
            return GetParent().GotoSubState(stateid, command);
        }

        /// <summary>
        /// Casts the raw sub-state id to AI_State. The -1 "none" id becomes an enum value with no
        /// name.
        /// </summary>
        public AI_State GetCurrentChildStateID()
        {
            return (AI_State)GetCurSubStateID();
        }

        public AI_State GetLastChildStateID()
        {
            return (AI_State)LastSubStateID;
        }

        /// <summary>
        /// Walks up to the root and casts the owner of the root's AI_System to EntityBase.
        /// </summary>
        protected EntityBase GetEntity()
        {
            if (GetParent() == null)
                return (EntityBase)(_baseAISystem.m_Parent);
            else
                return GetParent().GetEntity();
        }

        protected AI_System GetAISystem()
        {
            if (GetParent() == null)
                return _baseAISystem;
            else
                return GetParent().GetAISystem();
        }

        /// <summary>
        /// Direct cast: a parent that is a State but not an AIState throws.
        /// </summary>
        protected AIState GetParent()
        {
            return (AIState)GetParentState();
        }

        protected int GetSubStateID()
        {
            if (GetSubState() == null)
                return -1;
            return GetSubState().StateID;
        }

        AI_System _baseAISystem;
    }
}
