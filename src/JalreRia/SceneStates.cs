using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Builds the states of a battle scene's state machine by SceneStateType (the id is the type
    /// value). Types without a state class give null, which AddSubState ignores.
    /// </summary>
    public static class SceneStateFactory
    {
        public static State CreateState(SceneStateType type, State parent)
        {
            int id = (int)type;
            switch (type)
            {
                case SceneStateType.SST_NONE:
                    return new SceneState_None(id, parent);
                case SceneStateType.SST_ENTER:
                    return new SceneState_Enter(id, parent);
                case SceneStateType.SST_RECONNECT_ENTER:
                    return new SceneState_ReconnectEnter(id, parent);
                case SceneStateType.SST_NORMAL:
                    return new SceneState_Normal(id, parent);
                case SceneStateType.SST_LEAVE:
                    return new SceneState_Leave(id, parent);
                case SceneStateType.SST_PVM_PUSHMAP:
                    return new SceneState_PushMap(id, parent);
                case SceneStateType.SST_PVM_SUB_WAITENTERSTAGE:
                    return new SceneState_WaitEnterStage(id, parent);
            }
            return null;
        }
    }

    /// <summary>
    /// Sub state of the enter state once loading, entities and the server are ready: it waits
    /// while a stage scenario plays, then tells the scene it is ready (the enter state goes on
    /// to the normal state).
    /// </summary>
    class SceneState_WaitEnterStage : SceneState
    {
        public SceneState_WaitEnterStage(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnUpdate()
        {
            if (WorldManager.Instance().GetLayer<StageLayer>()._bIsInScenario)
                return;
            GetScene().ProcessMsg((int)GameMsg.MSG_SCENE_READY, MsgDispatchDir.FromParentToChild, null, 0);
        }
    }

    /// <summary>
    /// Root of a scene's state machine: holds the scene states and starts in the enter state
    /// (the reconnect enter state when the battle is being rejoined).
    /// </summary>
    public class SceneMainState : SceneState
    {
        private readonly bool m_bReconnect;

        public SceneMainState(int stateid, State parent, IComponent baseCtrl, bool bReconnect) : base(stateid, parent, baseCtrl)
        {
            m_bReconnect = bReconnect;
        }

        protected override void OnStateInit()
        {
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_NONE, this));
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_ENTER, this));
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_RECONNECT_ENTER, this));
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_NORMAL, this));
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_LEAVE, this));
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_PVM_PUSHMAP, this));
            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            GotoSubState(m_bReconnect ? (int)SceneStateType.SST_RECONNECT_ENTER : (int)SceneStateType.SST_ENTER);
        }
    }

    /// <summary>
    /// Scene component that runs the scene's state machine (enter, normal, push map, leave);
    /// its pipe passes the scene's messages to the running state.
    /// </summary>
    public class SceneStateCtrl : GameComponent
    {
        private SceneMainState m_sceneState;

        public SceneState _sceneState
        {
            get { return m_sceneState; }
        }

        public override void Init(object obj)
        {
            bool bReconnect = obj is bool && (bool)obj;
            m_sceneState = new SceneMainState((int)SceneStateType.SST_MAIN, null, this, bReconnect);
            PlugInMsgPipe(m_sceneState);
            m_sceneState.Init();
            m_sceneState.Begin(null);
        }

        public override void Update()
        {
            if (m_sceneState != null)
                m_sceneState.Update();
        }

        public override void LateUpdate()
        {
            if (m_sceneState != null)
                m_sceneState.LateUpdate();
        }

        public override void Destroy()
        {
            if (m_sceneState != null)
            {
                m_sceneState.End();
                PullOutMsgPipe(m_sceneState);
                m_sceneState.Destroy();
                m_sceneState = null;
            }
            base.Destroy();
        }
    }

    #region 动态背景
    /// <summary>
    /// Builds the states of a moving background object (the id is the DynamicStateType value).
    /// </summary>
    public static class DynamicStateFactory
    {
        public static State CreateState(DynamicStateType type, State parent)
        {
            int id = (int)type;
            switch (type)
            {
                case DynamicStateType.Dy_State_Init:
                    return new DynamicState_Init(id, parent);
                case DynamicStateType.Dy_State_Stop:
                    return new DynamicState_Stop(id, parent);
                case DynamicStateType.Dy_State_StopToMove:
                    return new DynamicState_StopToMove(id, parent);
                case DynamicStateType.Dy_State_Move:
                    return new DynamicState_Move(id, parent);
                case DynamicStateType.Dy_State_MoveToStop:
                    return new DynamicState_MoveToStop(id, parent);
            }
            return null;
        }
    }

    /// <summary>First state: goes to the stop-to-move ramp at once.</summary>
    class DynamicState_Init : DynamicState
    {
        public DynamicState_Init(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnUpdate()
        {
            GotoBrotherState((int)DynamicStateType.Dy_State_StopToMove);
        }
    }

    /// <summary>Stopped: the object stays where it is.</summary>
    class DynamicState_Stop : DynamicState
    {
        public DynamicState_Stop(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            Dynamic_Object dynamic = GetBaseDynamic();
            if (dynamic != null)
                dynamic.SetDynamicSpeed(0f, false);
        }
    }

    /// <summary>Moving at full speed until the move distance is covered, then slowing down.</summary>
    class DynamicState_Move : DynamicState
    {
        private Dynamic_Object m_dynamic;

        public DynamicState_Move(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            m_dynamic = GetBaseDynamic();
        }

        protected override void OnUpdate()
        {
            m_dynamic.SetDynamicSpeed(m_dynamic.MoveSpeed, true);
            m_dynamic.MoveProcess();
            if (m_dynamic.fMaxMoveDis > 0f && m_dynamic._addDistance >= m_dynamic.fMaxMoveDis * 0.9f)
                GotoBrotherState((int)DynamicStateType.Dy_State_MoveToStop);
        }
    }

    /// <summary>
    /// One moving background part: its objects move along a direction at the current speed
    /// (after a start delay, ramping up by the acceleration) until the move distance is covered.
    /// DynamicMainState and its sub-states drive it.
    /// </summary>
    public class Dynamic_Object
    {
        public GameObject[] Objects;
        public float MoveSpeed;
        public float _accspeed;
        public float fDelayTime;
        public float fMaxMoveDis;
        public float _addDistance;

        private Vector3 m_vecDir = Vector3.left;
        private float m_fSpeed;
        private bool m_bMoving;
        private DynamicMainState m_mainState;

        public Dynamic_Object(GameObject[] objects, Vector3 dir, float fSpeed, float fAccSpeed, float fDelay, float fMaxDis)
        {
            Objects = objects;
            m_vecDir = dir;
            MoveSpeed = fSpeed;
            _accspeed = fAccSpeed;
            fDelayTime = fDelay;
            fMaxMoveDis = fMaxDis;
            m_mainState = new DynamicMainState(0, null, this);
            m_mainState.Init();
        }

        public void SetDynamicSpeed(float fSpeed, bool bMoving)
        {
            m_fSpeed = fSpeed;
            m_bMoving = bMoving;
        }

        /// <summary>Moves the objects by one frame at the current speed.</summary>
        public void MoveProcess()
        {
            if (!m_bMoving || Objects == null)
                return;
            float fStep = m_fSpeed * Time.deltaTime;
            _addDistance += fStep;
            Vector3 delta = m_vecDir * fStep;
            for (int i = 0; i < Objects.Length; ++i)
            {
                if (Objects[i] != null)
                    Objects[i].transform.localPosition += delta;
            }
        }

        /// <summary>Runs the state machine (the main state leaves its sub-state to this call).</summary>
        public void Update()
        {
            m_mainState.Update();
            State sub = m_mainState.GetSubState();
            if (sub != null)
                sub.Update();
        }

        public void Destroy()
        {
            m_mainState.Destroy();
        }

        /// <summary>Direction of "x", "-x", "y", "-y", "z", "-z".</summary>
        public static Vector3 ParseDir(string strDir, bool bInver)
        {
            Vector3 dir;
            switch (strDir)
            {
                case "x": dir = Vector3.right; break;
                case "-x": dir = Vector3.left; break;
                case "y": dir = Vector3.up; break;
                case "-y": dir = Vector3.down; break;
                case "z": dir = Vector3.forward; break;
                case "-z": dir = Vector3.back; break;
                default: dir = Vector3.left; break;
            }
            return bInver ? -dir : dir;
        }
    }

    /// <summary>
    /// The moving background of a battle scene (a ship's deck, a running road): one moving part
    /// per entry of the scene's dynamic background data, its objects found under the scene base
    /// by name.
    /// </summary>
    public class BaseDynamicBg : GameComponent
    {
        private readonly List<Dynamic_Object> m_listObject = new List<Dynamic_Object>();

        public override void Init(object obj)
        {
            DyBg_Data data = obj as DyBg_Data;
            if (data == null)
                return;
            Transform root = FindSceneRoot();
            if (data.loopObject != null)
            {
                for (int i = 0; i < data.loopObject.Count; ++i)
                {
                    DyBgLoopObject item = data.loopObject[i];
                    m_listObject.Add(new Dynamic_Object(FindObjects(root, item.listCommonRes), Dynamic_Object.ParseDir(item.strMoveDir, item.bIsInver),
                        item.fSpeed, item.fSpeed, item.fDelayTime, item.fMaxMoveDis));
                }
            }
            if (data.notloopObject != null)
            {
                for (int i = 0; i < data.notloopObject.Count; ++i)
                {
                    DyBgNotLoopObject item = data.notloopObject[i];
                    m_listObject.Add(new Dynamic_Object(FindObjects(root, item.listCommonRes), Dynamic_Object.ParseDir(item.strMoveDir, item.bIsInver),
                        item.fSpeed, item.fSpeed, item.fDelayTime, Mathf.Abs(item.fMoveEndPos)));
                }
            }
        }

        public override void Update()
        {
            for (int i = 0; i < m_listObject.Count; ++i)
                m_listObject[i].Update();
        }

        public override void Destroy()
        {
            for (int i = 0; i < m_listObject.Count; ++i)
                m_listObject[i].Destroy();
            m_listObject.Clear();
            base.Destroy();
        }

        private Transform FindSceneRoot()
        {
            Scene scene = m_Parent as Scene;
            Object obj = scene != null ? scene.GetMainObj() : null;
            GameObject go = obj as GameObject;
            return go != null ? go.transform : null;
        }

        private static GameObject[] FindObjects(Transform root, List<string> listRes)
        {
            List<GameObject> list = new List<GameObject>();
            if (root != null && listRes != null)
            {
                for (int i = 0; i < listRes.Count; ++i)
                {
                    Transform t = root.Find(listRes[i]);
                    if (t != null)
                        list.Add(t.gameObject);
                }
            }
            return list.ToArray();
        }
    }
    #endregion
}
