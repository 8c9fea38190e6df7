namespace JalreRia
{
    /// <summary>
    /// 视角状态下的动画信息。
    /// </summary>
    public enum EntityStateType
    {
        /// <summary>
        /// Because EST_Invalid is -1, EST_Main is 0 and the run ends with EST_Window at
        /// 22.
        /// </summary>
        EST_Invalid = -1,
        EST_Main,
        EST_Show,
        EST_Idle,
        EST_Walk,
        EST_Jump,
        EST_Run,
        EST_Path,
        EST_RunStraight,
        EST_Attack,
        EST_PoseIdle,
        EST_ActShow,
        EST_PoseActing,
        EST_QuickRunGame,
        EST_RunToTarget,
        EST_ChapterWalk,
        EST_ChapterRun,
        EST_NPCIdle,
        EST_NPCTalk,
        EST_JumpPoint_Open,
        EST_JumpPoint_Close,
        EST_Skill,
        EST_Dead,
        EST_Window,
        /// <summary>
        /// EST_ANY is 255, outside the 0 to 22 range, so it stays distinct from every real state as
        /// more are added.
        /// </summary>
        EST_ANY = 255,
    }

    /// <summary>
    /// UICamera下entity动画状态（暂用于特殊领奖界面）
    /// </summary>
    public enum UIEntityActType
    {
        AT_Invaild,
        AT_Idle,
        AT_Swop,
        AT_Random
    }

    /// <summary>
    /// 动画事件。当新添加的帧事件类型，需要在Entity.TriggerFrameEvent()中添加处理，
    /// </summary>
    public enum AniEventType
    {
        /// <summary>
        /// Values follow declaration order from 0, so inserting a member shifts every later event
        /// number.
        /// </summary>
        AET_WaiNexAct,                      //下一个出招需要等待
        AET_CutAction,                      //动作切换（出招取消，移动取消）
        AET_Attack_Begin,                   //攻击开始(也用来区分前摇和后摇)
        AET_Attack_End,                     //攻击结束
        AET_Weapon,                         //武器开关
        AET_Trail,                          //刃拖尾
        AET_AckFree,                        //攻击输入光标清理
        AET_RunFree,                        //跑起来后，虚拟键盘停止生效
        AET_ShakeCamera,                    //震动
        AET_SkillEffect,                    //技能特效
        AET_DischargeMissile,               //使用的时候再进行生成的弹道
        AET_Jump,                           //跳
        AET_Slide,                          //滑步
        AET_DarkScreen,                     //暗屏
        AET_ActMidSound,                    //动作间触发特定语音
        AET_ActMidVoiceSound,               //动作间触发特定语音
        AET_Ghosting,                       //残影
        AET_KillSelf,                       //杀死自己
        AET_Summon,                         //召唤
        AET_Shock,							//屏幕震动
        AET_Slowdown,						//减速时间播放
		AET_KeepSlowDown,					//持续减速时间播放
		
    }

    /// <summary>
    /// 角色渲染品质等级
    /// </summary>
    public enum RoleRendingLevel
    {
        /// <summary>
        /// High is 0, so a lower rendering level has a higher number.
        /// </summary>
        High,
        Mid,
        Low,
    }

    // 英雄
    public enum EHero
    {
        /// <summary>
        /// Because none is -1, guanyu is 0 and zhangfei is 5.
        /// </summary>
        none = -1,
        guanyu = 0,
        zhugeliang,
        zhaoyun,
        huangyun,
        zhangjiao,
        zhangfei
    }

    /// <summary>
    /// UI场景的类型
    /// </summary>
    public enum EUISceneType
    {
        CreateRole = 0,
        Buddy = 1, // 伙伴的3D是单独的Scene, 回收的时候需要放场景对象池
        FightReady = 2,
        HeroDevelop = 3,
        PVPRankMain = 4,
        FiveEleTrial = 5,
        Support = 6,
    }


    public enum HeroState
    {
        /// <summary>
        /// Because HS_InVaild is -1, HS_MAIN, HS_LEFT and HS_RIGHT are 0, 1 and 2.
        /// </summary>
        HS_InVaild = -1,//无效
        HS_MAIN,//自己
        HS_LEFT,//友方
        HS_RIGHT,//敌方
    }

    /// <summary>
    /// 场景加载状态
    /// </summary>
    public enum EScenarioSceneState
    {
        Main,
        Loading,
        Normal,
        Destroy
    }
    /// <summary>
    /// 场景状态
    /// </summary>
    public enum SceneStateType
    {
        /// <summary>
        /// Values follow declared order. SST_MAIN is 1 and SST_END is 8, so inserting a state in
        /// the first block shifts every later number.
        /// </summary>
        SST_NONE = 0,

        // DB接收到，不可逾越
        SST_MAIN,
        SST_NORMAL,
        SST_ENTER,
        SST_RECONNECT_ENTER,
        SST_LEAVE,
        SST_TRANSPOS,
        SST_CHANGEBATCH,
        SST_END,

        //------------
        // DC预先处理，后续状态可逾越
        // PvM
        SST_PVM_READY,
        SST_PVM_SUB_SHOW_COPYNAME,
        SST_PVM_SUB_HEROENTER,
        SST_PVM_SUB_WAITENTERSTAGE,
        // PvP
        SST_PVP_READY,
        SST_PVP_ENTER,
        SST_PVP_NORMAL,

        /// <summary>
        /// SST_PVM_PUSHMAP comes after the PvP states, so it is 16 rather than next to the other
        /// PvM states.
        /// </summary>
        SST_PVM_PUSHMAP,
        //KOF
        SST_KOF_ROUNDREADY,
        SST_KOF_ENTER,
        SST_KOF_READY,

        // newbie
        SST_NEWBIE_COPYNAME,
        SST_NEWBIE_STORYTELL,
        SST_NEWBIE_BOATHIT,

        // offlinePK
        SST_OFFLINEPK_ENTER,
        SST_OFFLINEPK_READY,
        SST_OFFLINEPK_NORMAL,

        SST_PVR_READY,
        SST_PVR_ENTER,

        SST_PROMOTION_ENTER,
        SST_PROMOTION_ROUNDREADY,
        SST_PROMOTION_READY,
        SST_PROMOTION_WATCH,
    }
}
