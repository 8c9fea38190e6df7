// Message ids. Numbers written as literals by the callers keep their value; every other id gets
// its own value in a range kept apart per id set, so ids of different sets never meet by chance.

namespace JalreRia
{
    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MsgID
    {
        AvatarChangeMainAsset = 577,
        END_GHOST = 0x200f0001,
        ENTER_SCENE = 0x200f0002,
        INPUT_KEYDOWN = 0x200f0003,
        LS_Msg_CheckTeamCameraTarget = 0x200f0004,
        LS_Msg_EntityDead = 0x200f0005,
        MSG_ACTION_END = 0x200f0006,
        MSG_HERO_MONSTERS_ITEMS_FLY = 0x200f0007,
        MSG_ID_CHARACTERENTITY_MOVE = 0x200f0008,
        MSG_ID_COMMANDER_CHECK = 0x200f0009,
        MSG_ID_DOOR_NOTIFY_LOCK_DELAY = 0x200f000a,
        MSG_ID_ENTITY_JUMPPOINT_CLOSE = 0x200f000b,
        MSG_ID_ENTITY_JUMPPOINT_UNLOCK = 0x200f000c,
        MSG_ID_EVENT_MONSTER_SET_SAFE_DESTROY = 0x200f000d,
        MSG_ID_LAUNCH_SUMMON = 0x200f000e,
        MSG_MOVEEND = 0x200f000f,
        MSG_PENDING_END = 0x200f0010,
        MSG_PROVOKE = 0x200f0011,
        MSG_REQUEST_INTENTION = 0x200f0012,
        MSG_RUN2POINT = 0x200f0013,
        MSG_SET_MIRROR_ON_OFF_OPTION = 0x200f0014,
        MSG_SET_MIRROR_SHADER = 0x200f0015,
        MSG_SKILLEND = 0x200002a3,
        MSG_STOP = 0x200f0016,
        MSG_USESKILL = 0x200f0017,
        MSG_WALK2POINT = 0x200f0018,
        SET_HIGHTLIGHTENABLE = 0x2000028f,
        TO_BE_GOD = 0x200f0019,
        WeaponChanged = 0x200f001a,
        _182_AvatarLoadOK = 0x200f001b,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MsgIDEnum
    {
        FIGHT_START = 0x20100001,
        HIT_COMBO = 0x20290004,
        MONSTER_KILLED = 25,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MSG_CORE
    {
        ACTIVE_CHANGEENITY = 0x20110001,
        AfterChageMosel = 577,
        BLACK_SCREEN_END = 0x20110002,
        CHANGE_MODEL = 0x20110003,
        FITNESSEND = 0x20110004,
        FITNESS_SKILL_ACTIONOVER = 0x20110005,
        InitMonomer = 0x20110006,
        PVMSTAGEEND = 0x20110007,
        PreLoad = 0x20110008,
        RETURN_IDLE = 0x20110009,
        SETHUDNAME = 0x10009,
        START_CHANGE_MODEL = 0x2011000a,
        TirggerBuffPassiveSkill = 0x2011000b,
        UPDATE_ENTITY_CAMP = 0x2011000c,
        UPDATE_PEAK_DATA = 2081,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MSG
    {
        MSG_ADD_HIT_RATIO_CPP = 0x20120001,
        MSG_BHV_MSG_IDLE = 0x20120002,
        MSG_BHV_MSG_ONPROVOKEEND = 0x20120003,
        MSG_BHV_MSG_USE_SKILL = 0x20120004,
        MSG_BREAKTHROUGH_ATTR_UPDATE = 0x20120005,
        MSG_CLEARFLOATVALUE = 0x20120006,
        MSG_CLEARFLOATVALUE_CPP = 0x20120007,
        MSG_CREATE_PLAYER_END = 0x20140004,
        MSG_PLAYERDEAD = 0x201f0001,
        MSG_RECONNECT_NTF_ENTER = 0x20140003,
        MSG_RECONNECT_PVM_WAIT_GAMESTATE = 0x20140005,
        MSG_RECONNECT_REQ_READY = 0x20140009,
        MSG_SCENESTATE_GOTO_READY = 0x20140006,
        MSG_SPECIALREPLACESCENELOADOVER = 0x2014000b,
        MSG_TP_ENTER_STAGE_CPP = 0x20120008,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum msg
    {
        MSG_GOTO_CREATEROLE = 0x20130001,
        MSG_GOTO_LOADING = 0x20130002,
        MSG_GOTO_LOBBY = 0x20130003,
        MSG_GOTO_LOGIN = 0x20130004,
        MSG_GOTO_MAINSCENE = 0x20130005,
        MSG_GOTO_PVM = 0x20130006,
        MSG_GOTO_QUICKRUNGAME = 0x20130007,
        MSG_GOTO_VIDEOANI = 0x20130008,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum GameMsg
    {
        CHECK_STAGE_LOADING = 0x20140001,
        MSG_HERO_LEAVE_END = 0x20140002,
        MSG_NTF_ENTERING_OK = 0x20140003,
        MSG_NTF_ENTERITY_LOAD_FINISH = 0x20140004,
        MSG_SCENE_ENTER_READY = 0x20140005,
        MSG_SCENE_READY = 0x20140006,
        MSG_SCENE_SWITCH_BEGIN = 0x20140007,
        MSG_SCENE_TRANSPOS_END = 0x20140008,
        MSG_STAGE_ENTER_READY = 0x20140009,
        MSG_STAGE_LEAVE_OK = 0x2014000a,
        MSG_STAGE_LOAD_READY = 0x2014000b,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum AI_Event
    {
        AI_Event_IdleMode_Activate = 0x20150001,
        AI_Event_PlayerState_Idle = 0x20150002,
        AI_Event_PlayerState_Parry = 0x20150003,
        AI_Event_PlayerState_Sleep = 0x20150004,
        TransToApproach = 0x20150005,
        TransToEngageStand = 0x20150006,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum StageLayerMsgID
    {
        EnSCState_EndPrepareCamera = 0x20160001,
        EnSCState_EndPushMap = 0x20160002,
        EnSCState_StartCameraAnimation = 0x20160003,
        EnSCState_StopCameraAnimation = 0x20160004,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MsgEntityDefine
    {
        EEntity_BeInterrupt = 0x20170001,
        EEntity_FinishSwopHero = 0x20170002,
        EEntity_StopGhostEffect = 0x20170003,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum GameFrameworkMsg
    {
        AddAura = 0x20000130,
        EntityAttrAlter = 0x11001,
        PVM_END = 0x2000025b,
        VisibleMasterInstanceAuraUI = 0x20180001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum EntityMsgId
    {
        ModelVisualInit_Finished = 0x20190001,
        OnClick = 0x20190002,
        PreLoad_FINISHED = 0x200000cb,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MsgID_Entity
    {
        Entity_cityOnTouch = 34,
        Entity_cityPickItemTrigger = 35,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum ENTITY_MSG
    {
        MSG_ENTERMAP_EVERYTHINGOK = 0x201b0001,
        MSG_ENTERSCENE_ENTITYOK = 0x201b0002,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum DGMsgID
    {
        UIPatch_ChildParentChange = 0x201c0001,
        UIPatch_RecoverChild = 0x201c0002,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum eMsgTeamBattleScene
    {
        termid_notify_match_to_copy_ok = 0x20140003,
        termid_openeri_notify_open_step = 42,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum eMsgInteractiveHue
    {
        EM_PreLoadOK = 0x200000cb,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum eGameEvent
    {
        PlayerDead = 0x201f0001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum StoryDelegateDefine
    {
        STORY_FINISHED = 0x20200001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum SCENE_MSG
    {
        MSG_BEGIN_CHANGE_PART = 0x20210001,
        MSG_END_CHANGE_PART = 0x20210002,
        MSG_OVER_PLOT = 0x20210003,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MsgDefineEnum
    {
        AvatarChange = 577,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public static class LocomotionEventID
    {
        // int constants: the locomotion's AddEvent/AddWalkEvent take the event id as an int.
        public const int AttackSuc = 0x10000005;
        public const int LocationStand = 0x20230001;
        // A path move is a walk to the point: the move state listens for MSG_WALK2POINT.
        public const int PathMove = (int)MsgID.MSG_WALK2POINT;
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum InnerMsgID
    {
        IMI_InputKeyDown = 0x20240001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum EntityMsgID
    {
        EnMsgIDEMChgShowWeather = 0x20250001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum DynamicDelegateDefine
    {
        SET_MIRROR = 0x20260001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum OperationID
    {
        // The AI's operations are the locomotion events its move and attack states listen for.
        OID_MOVE_TO_POS = MsgID.MSG_WALK2POINT,
        OID_RUN = MsgID.MSG_RUN2POINT,
        OID_SKILLSTRIKE = MsgID.MSG_USESKILL,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum StageMsgID
    {
        SM_ACTIVESTAGE = 0x20280001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum eMsgOperate
    {
        EM_HeroChangeModel = 0x20290001,
        MSG_INPUT_BOXING_ADD = 0x20290002,
        MSG_INPUT_BOXING_CHECK = 0x20290003,
        MSG_INPUT_BOXING_HITCOMBO = 0x20290004,
        MSG_INPUT_BOXING_RESET = 0x20290005,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum EComponentEvent
    {
        EComponentEvent_CtrlMissileEnd = 0x202a0001,
        EComponentEvent_DoDizzy = 0x202a0002,
        EComponentEvent_DoHypnotism = 0x202a0003,
        EComponentEvent_FreezMove = 0x202a0004,
        EComponentEvent_SetTrappedForHelp = 0x202a0005,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum UIEventID
    {
        EventCameraLastAlphaOutTime = 0x200e0002,
        EventCameraLastAlphaTimeSync = 0x200e0003,
        EventDoCameraLastAlphaSync = 0x200e0001,
    }

    /// <summary>
    /// Local pipe message ids (RegisterMsg / ProcessMsg).
    /// </summary>
    public enum MSG_EVENT
    {
        MSG_BEHIT_COUNT_PROTECT = 0x202c0001,
        MSG_CREATELATER = 0x10030,
        MSG_DOAI = 0x202c0002,
        MSG_ONKEYDOWN = 0x202c0003,
        MSG_PAUSEAI = 0x202c0004,
        MSG_UPDATEARMS = 0x202c0005,
    }
}
