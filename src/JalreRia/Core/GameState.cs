using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// A state of the game's main state machine (GameState_Main and its sub-states).
    /// </summary>
    public class GameState : State
    {
        protected FrameworkType m_frameworkType;

        public GameState(int stateid, State parent) : base(stateid, parent)
        {
        }

        public GameState(int stateid, State parent, FrameworkType frameworkType) : base(stateid, parent)
        {
            m_frameworkType = frameworkType;
        }

        /// <summary>
        /// Switches the sub-state; the log tells which game state the game enters.
        /// </summary>
        protected override bool SetSubState(int stateid, object[] parameter = null)
        {
            State next = GetSubState(stateid);
            if (next != null)
                Debug.Log("GameState: " + GetType().Name + " -> " + next.GetType().Name);
            return base.SetSubState(stateid, parameter);
        }

        /// <summary>
        /// Id of the running sub-state as a game state type (-1 when none runs).
        /// </summary>
        public GameStateType GetCurrentChildStateID()
        {
            return (GameStateType)GetCurSubStateID();
        }

        /// <summary>
        /// Id of the sub-state that ran before the current one.
        /// </summary>
        public GameStateType GetLastChildStateID()
        {
            return (GameStateType)LastSubStateID;
        }
    }
}
