namespace JalreRia
{
    /// <summary>
    /// Copy component that runs the copy's state machine; its pipe passes the copy's messages to
    /// the running state. The plain controller runs a main state with the normal state.
    /// </summary>
    public class CopyStateCtrl : GameComponent
    {
        protected CopyState m_copyState;

        public CopyState _copyState
        {
            get { return m_copyState; }
        }

        public override void Init(object obj)
        {
            m_copyState = new CopyMainState(0, null, this);
            PlugInMsgPipe(m_copyState);
            m_copyState.Init();
        }

        public override void Update()
        {
            if (m_copyState != null)
                m_copyState.Update();
        }

        public override void LateUpdate()
        {
            if (m_copyState != null)
                m_copyState.LateUpdate();
        }

        public override void Destroy()
        {
            if (m_copyState != null)
            {
                PullOutMsgPipe(m_copyState);
                m_copyState.Destroy();
                m_copyState = null;
            }
            base.Destroy();
        }
    }

    /// <summary>Ids of the copy states.</summary>
    public enum CopyStateID
    {
        CS_MAIN = 0,
        CS_NORMAL = 1,
    }

    /// <summary>Root copy state: holds the normal state and starts in it.</summary>
    public class CopyMainState : CopyState
    {
        public CopyMainState(int stateid, State parent, CopyStateCtrl baseCtrl) : base(stateid, parent, baseCtrl)
        {
        }

        protected override void OnStateInit()
        {
            AddSubState(new CopyState_Normal((int)CopyStateID.CS_NORMAL, this));
            base.OnStateInit();
            GotoSubState((int)CopyStateID.CS_NORMAL);
        }
    }

    /// <summary>
    /// The copy is being played. Subclasses add what their copy does while it runs.
    /// </summary>
    public class CopyState_Normal : CopyState
    {
        public CopyState_Normal(int stateid, State parent) : base(stateid, parent)
        {
        }

        public CopyState_Normal(int stateid, State parent, CopyStateCtrl baseCtrl) : base(stateid, parent, baseCtrl)
        {
        }
    }

    /// <summary>Root state of the lobby copy: starts in the lobby's normal state.</summary>
    public class LobbyCopyMainState : CopyState
    {
        public LobbyCopyMainState(int stateid, State parent, CopyStateCtrl baseCtrl) : base(stateid, parent, baseCtrl)
        {
        }

        protected override void OnStateInit()
        {
            AddSubState(new LobbyCopyState_Normal((int)CopyStateID.CS_NORMAL, this));
            base.OnStateInit();
            GotoSubState((int)CopyStateID.CS_NORMAL);
        }
    }

    /// <summary>State controller of the town copy (the plain main and normal states).</summary>
    public class CityCopyStateCtrl : CopyStateCtrl
    {
    }
}
