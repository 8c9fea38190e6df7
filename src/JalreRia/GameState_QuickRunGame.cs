/*
 * Three game states driven mainly by Messenger broadcasts. The quick-run state, on begin, puts the
 * PVM copy name into the switch-scene parameters and shows the UI and loading screen. On end it
 * hides battle UI, clears summoned entities and restores the HUD. The challenge and async PVP
 * states build on GameStateLSBattle; after its end logic they destroy and drop lsFramework, then
 * broadcast their own UI cleanup.
 */
using EntityLogicDefine;
using GameData;
using GameModel;
using Global;
using UnityEngine;

namespace JalreRia
{
    class GameState_QuickRunGame : GameState
	{
        #region Parameters
        /// <summary>
        /// 在命令切换场景后，经历几帧在设置战斗状态
        /// </summary>
        private float m_fLastTime = 0;
        private bool m_bIsActive = false;

        #endregion

        #region StateFunction
        public GameState_QuickRunGame(int stateid, State parent)
            : base(stateid, parent)
        {

        }
        protected override void OnStateInit()
        {
            base.OnStateInit();
        }
        protected override void OnStateBegin(object[] parameter)
        {
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_CHGSCENE_START);
            // parameter[0] must be an sPVMParamInfo or null; null skips the copy lookup and leaves
            // the switch-scene parameters unset.
            sPVMParamInfo pvmInfo = (sPVMParamInfo)parameter[0];
            string nameString = null;
            if (pvmInfo != null)
            {
                SceneDirInfoData SceneDirInfo = DataLayer.Instance.sceneDirInfo;
                sCopyInfo copyInfo;
                // Copy info is found by the group and copy template IDs; its name is written into
                // pvmInfo before pvmInfo is passed by ref to the world manager.
                SceneDirInfo.GetPvmCopyInfo(pvmInfo.nGroupTempID, pvmInfo.nCopyTempID, out copyInfo);
                nameString = copyInfo.strCopyName;
                pvmInfo.strName = copyInfo.strCopyName;
                WorldManager.Instance().SetSwitchSceneParam(ref pvmInfo);
            }
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_UI_SHOW);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_PVM_LOADING_SHOW);
            Messenger.Broadcast<bool>((DgMsgID)DefineMsgId.MI_SET_GM_ENABLED, false);        // 解决进入战斗打不开菜单栏
            ModelLayer.Instance.doorModel.ResetDoorInfo();                                   // 重置开场门动画的信息
        }
        protected override void OnStateEnd()
        {
            // Hides the master instance aura UI by sending false through the other-game-state
            // update channel.
            Messenger.Broadcast<int, object[]>((DgMsgID)DefineMsgId.OTHER_GAMESTATE_UPDATE, (int)GameFrameworkMsg.VisibleMasterInstanceAuraUI, new object[] { false });
            Messenger.Broadcast<eUseEnvir>((DgMsgID)DefineMsgId.GO_MASTER_HUD_WINDOW, eUseEnvir.ECT_OTHER);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_CMASTER_REMOVE);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_PVP_REMOVE);

            // The ?. skips clearing when there is no current entity manager.
            WorldManager.Instance().GetCurEntityMgr()?.ClearAllSummonEntity();   // 防止切换场景的时候资源未释放完

            // Loading is hidden only after the cleanup broadcasts and summon clearing, and then
            // the HUD is shown.
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_PVM_LOADING_HIDE);
            Messenger.Broadcast((DgMsgID)DefineMsgId.SHOW_HUD_WINDOW);
        }
        protected override void OnUpdate()
        {
            // While active, m_fLastTime counts down by frame time; once it is zero or below, it is
            // reset to 0 and the state deactivates. With 0.05 left and 0.02-second frames, three
            // frames reach about -0.01 and the fourth deactivates.
            if (m_bIsActive)
            {
                if (m_fLastTime > 0)
                {
                    m_fLastTime -= Time.deltaTime;
                }
                else
                {
                    m_fLastTime = 0;
                    m_bIsActive = false;
                    return;
                }
            }
        }

        #endregion
	}

    class GameState_Challenge : GameStateLSBattle
    {
        public GameState_Challenge(int stateid, State parent) : base(stateid, parent) {}
        protected override void OnStateInit(){ base.OnStateInit();}
        protected override void OnStateBegin(object[] parameter){base.OnStateBegin(parameter);}
        protected override void OnStateEnd()
        {
            // Base end runs first, so lsFramework is still set while the base logic runs.
            base.OnStateEnd();

            // The null check means a repeated end does not call Destroy a second time.
            if (null != lsFramework)
            {
                lsFramework.Destroy();
                lsFramework = null;
            }
            Messenger.Broadcast<int, object[]>((DgMsgID)DefineMsgId.OTHER_GAMESTATE_UPDATE, (int)GameFrameworkMsg.VisibleMasterInstanceAuraUI, new object[] { false });
            Messenger.Broadcast<eUseEnvir>((DgMsgID)DefineMsgId.GO_MASTER_HUD_WINDOW, eUseEnvir.ECT_OTHER);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_CMASTER_REMOVE);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_PVP_REMOVE);
            // Unlike the async PVP end, this also hides the PVM loading screen and shows the HUD.
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_PVM_LOADING_HIDE);
            Messenger.Broadcast((DgMsgID)DefineMsgId.SHOW_HUD_WINDOW);
        }
        protected override void OnUpdate() { base.OnUpdate(); }
    }

    class GameState_AsyncPVP : GameStateLSBattle
    {
        private sPVMParamInfo m_pvmInfo;

        public GameState_AsyncPVP(int stateid, State parent) : base(stateid, parent) { }
        protected override void OnStateInit(){ base.OnStateInit();}
        protected override void OnStateDestroy() { base.OnStateDestroy(); }
        protected override void OnStateBegin(object[] parameter)
        {
            // Base begin runs before the PVP loading screen is shown.
            base.OnStateBegin(parameter);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_PVP_LOADING_SHOW);
            Messenger.Broadcast<bool>((DgMsgID)DefineMsgId.MI_SET_GM_ENABLED, false);        // 解决进入战斗打不开菜单栏
            ModelLayer.Instance.doorModel.ResetDoorInfo();                                   // 重置开场门动画的信息
        }
        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            if (null != lsFramework)
            {
                lsFramework.Destroy();
                lsFramework = null;
            }
            Messenger.Broadcast<int, object[]>((DgMsgID)DefineMsgId.OTHER_GAMESTATE_UPDATE, (int)GameFrameworkMsg.VisibleMasterInstanceAuraUI, new object[] { false });
            Messenger.Broadcast<eUseEnvir>((DgMsgID)DefineMsgId.GO_MASTER_HUD_WINDOW, eUseEnvir.ECT_OTHER);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_CMASTER_REMOVE);
            Messenger.Broadcast((DgMsgID)DefineMsgId.MI_PVP_REMOVE);
        }
        protected override void OnUpdate() { base.OnUpdate(); }
    }
}
