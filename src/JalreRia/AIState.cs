using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Hierarchical AI state that finds its entity and AI system by walking up to the root state.
    /// Only the root needs a system passed in.
    /// </summary>
    public class AIState : State
    {
        /// <summary>
        /// Root-style constructor. It keeps only the system, leaving the state id and parent to the
        /// base defaults.
        /// </summary>
        public AIState(AI_System baseAISystem) : base()
        {
            _baseAISystem = baseAISystem;
        }

        /// <summary>
        /// A child state may pass a null system, because GetEntity and GetAISystem delegate to the
        /// parent whenever one exists.
        /// </summary>
        public AIState(int stateid = -1, State parent = null, AI_System baseAISystem = null) : base(stateid, parent)
        {
            _baseAISystem = baseAISystem;
        }

        /// <summary>
        /// Only records the id. The switch happens wherever the base State consumes NextSubStateID.
        /// </summary>
        public void SetNextSubState(int stateid)
        {
            NextSubStateID = stateid;
        }

        public bool GotoSubState(int stateid)
        {
            return SetSubState(stateid);
        }

        public bool GotoSubState(int stateid, object[] command)
        {
            return SetSubState(stateid, command);
        }

        /// <summary>
        /// Switches the parent's active child, so this state is replaced by a sibling. It requires
        /// a parent, so calling it on a root state dereferences null.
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
        /// Casts the base integer id to AI_State, so the id must be one of that enum's values. The
        /// debug walkers compare it against AI_Intention_Invaild to stop.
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
        /// Recurses to the root, and only the root's _baseAISystem is read. The root must therefore
        /// hold a non-null system whose m_Parent is an EntityBase.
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
        /// Hard cast: every parent in the tree must itself be an AIState, or this throws.
        /// </summary>
        protected AIState GetParent()
        {
            return (AIState)GetParentState();
        }

        /// <summary>
        /// Returns -1 when no child is active, matching the -1 "no state" default used by the
        /// constructors.
        /// </summary>
        protected int GetSubStateID()
        {
            if (GetSubState() == null)
                return -1;
            return GetSubState().StateID;
        }

        AI_System _baseAISystem;
    }
}
