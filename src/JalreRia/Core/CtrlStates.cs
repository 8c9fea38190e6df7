using GameData;

namespace JalreRia
{
    /// <summary>
    /// Base of the state machines that live in a component of their owner (a scene's or a copy's
    /// state controller). The controller is given to the root state; sub-states find it through
    /// their parents.
    /// </summary>
    public class CtrlState : State
    {
        private IComponent m_baseCtrl;

        public CtrlState(int stateid, State parent, IComponent baseCtrl) : base(stateid, parent)
        {
            m_baseCtrl = baseCtrl;
        }

        /// <summary>
        /// The controller component of the root state, or the nearest one given on the way up.
        /// </summary>
        protected IComponent GetBaseCtrl()
        {
            if (m_baseCtrl != null)
                return m_baseCtrl;
            CtrlState parent = GetParentState() as CtrlState;
            if (parent != null)
                return parent.GetBaseCtrl();
            return null;
        }

        /// <summary>
        /// The object that owns the controller component.
        /// </summary>
        protected IBase GetOwner()
        {
            IComponent ctrl = GetBaseCtrl();
            if (ctrl == null)
                return null;
            return ctrl.m_Parent;
        }
    }

    /// <summary>
    /// A state of a scene's state machine; GetScene returns the scene that owns the controller.
    /// </summary>
    public class SceneState : CtrlState
    {
        // Ids of the scene's own states, for sibling switches by the scenario scene states.
        public const int Scene_Normal = (int)SceneStateType.SST_NORMAL;
        public const int Scene_Leave = (int)SceneStateType.SST_LEAVE;

        // Battle scene progress reported by the server (scene_state) in matches with hero and
        // map selection: below TowBuddySelect heroes are still being chosen, below TowMapSelect
        // the map is still being chosen.
        public const int TowBuddySelect = 2;
        public const int TowMapSelect = 3;

        public SceneState(int stateid, State parent, IComponent baseCtrl = null) : base(stateid, parent, baseCtrl)
        {
        }

        protected Scene GetScene()
        {
            return GetOwner() as Scene;
        }

        public SceneStateType GetCurrentChildStateID()
        {
            return (SceneStateType)GetCurSubStateID();
        }
    }

    /// <summary>
    /// A state of a copy's (stage's) state machine.
    /// </summary>
    public class CopyState : CtrlState
    {
        public CopyState(int stateid, State parent, IComponent baseCtrl = null) : base(stateid, parent, baseCtrl)
        {
        }
    }

    /// <summary>
    /// A state of a moving background object's state machine (DynamicMainState and its
    /// sub-states); GetBaseDynamic returns the object, found through the parents.
    /// </summary>
    public class DynamicState : State
    {
        private Dynamic_Object m_baseDynamic;

        public DynamicState(int stateid, State parent, Dynamic_Object baseDynamic = null) : base(stateid, parent)
        {
            m_baseDynamic = baseDynamic;
        }

        protected Dynamic_Object GetBaseDynamic()
        {
            if (m_baseDynamic != null)
                return m_baseDynamic;
            DynamicState parent = GetParentState() as DynamicState;
            if (parent != null)
                return parent.GetBaseDynamic();
            return null;
        }
    }
}
