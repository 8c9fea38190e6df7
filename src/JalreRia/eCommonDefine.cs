namespace JalreRia
{
    /// <summary>
    /// AI状态
    /// </summary>
    public enum AI_State
    {
        /// <summary>
        /// Intentions share one numbering with the AI_STATE values 0 to 3, and -1 marks no
        /// intention.
        /// </summary>
        AI_Intention_Invaild = -1,

        AI_STATE_IDLE = 0,                              //待机状态
        AI_STATE_MOVE = 1,                              //移动AI状态
        AI_STATE_ATTACK = 2,                            //攻击AI状态
        AI_STATE_Provoke = 3,                           //挑衅AI状态

        AI_Intention_Idle = 4,                          //待机
        AI_Intention_Standby = 5,                       //呆滞（出生后发呆）
        AI_Intention_Rest = 6,                          //休息（呼吸，换呼吸点）
        AI_Intention_Wander = 7,                        //踱步(绕出生点移动)
        AI_Intention_Engage = 8,                        //交战(攻击后一段时间内巡游)
        AI_Intention_Stand = 9,                         //面朝(往一个方向保持一段时间)
        AI_Intention_Approach = 10,                     //逼近(朝着出生点方向移动一段时间)
        AI_Intention_Escape = 11,			            //逃离(在远离出生点方向专心移动一段时间)
        AI_Intention_Detour = 12,				        //绕行(保持横移)

        /// <summary>
        /// By their own labels, Strike and OpportunityStrike differ by whether
        /// AI_MOVE_RANDOM_MOVINGTIME is zero.
        /// </summary>
        AI_Intention_Strike = 13,				        //打击(随机找一个方向移动一段时间)  AI_MOVE_RANDOM_MOVINGTIME = 0
        AI_Intention_OpportunityStrike = 14,	        //伺机出击(朝着随机方向移动几段时间) AI_MOVE_RANDOM_MOVINGTIME != 0
        AI_Intention_Assault = 15,				        //强袭(原地放弃伺机出击)

        AI_Intention_Prime = 16,				        //起跳(跳之前的前摇)
        AI_Intention_Charge = 17,				        //冲刺(跳跃过程等待飞起)
        AI_Intention_ChargeStrike = 18,			        //冲锋(跳跃过程超时)

        AI_Intention_GotoNext = 19,			            //走向下一个目标准备点(AIMoveAgent)

        AI_Intention_Swop = 20,				            //切换视角
        AI_Intention_Follow = 21,				        //跟随
        AI_Intention_Random = 22,				        //子状态机随机跳转

        AI_Intention_Provoke = 23,				        //挑衅状态

        AI_Intention_ComboStrike = 24,			        //combo目标检查，仅用于主帧调用不做任何行为

        AI_Intention_Parry = 25,				        //格挡打击(重复多次)

        AI_Intention_Sleep = 26,				        //睡眠,技能，溶解用

        AI_Intention_GotoPart = 27,				        //适用于move状态机，走向目标点的某个点，绕着走

        AI_PlayerIntention_PrimeBroken = 28,	        //蓄力打断
        AI_PlayerIntention_PickUpEquip = 29,	        //技能捡装备蓄力状态
        AI_PlayerIntention_GoStraight = 30,		        //镜头晃动AI

        Pit_Intention_Idle = 31,				        //待机状态 
        Pit_Loop = 32,							        //1-2技能态伸缩状态
        Pit_Rolling_Strike = 33,								//在上方的准备，变成胜利状态
        Pit_Rolling = 34,								//在上方的准备，变成胜利状态

        Pit_NotLoop = 35,								//能量1技能捡装备状态
        Pit_Passive = 36,								//能量3的状态
        Pit_Intention_Strike = 37,						//增加倒计时效果并扣血，将自己的阵营切换为另一个阵营
        Pit_Intention_StrikeWarning = 38,				//溶解前的警告状态
        Pit_Passive_NotLoop = 39,						//按键结束进入待机状态
        Pit_Passive_SwitchCamp = 40,					//切换阵营
        Pit_Passive_Transform = 41,						//变身模式

        AI_Swop_WaitSwop = 42,
        AI_Swop_GotoSwop = 43,
        AI_Locomotion_IDLE = AI_STATE_IDLE,
        AI_Locomotion_MOVE = AI_STATE_MOVE,
        AI_Locomotion_ATTACK = AI_STATE_ATTACK,
        AI_Intention_PrimeBroken = AI_PlayerIntention_PrimeBroken,
        AI_Intention_PickUpEquip = AI_PlayerIntention_PickUpEquip,
        AI_Intention_AssitIdle = 44,
        AI_Intention_Butt = 45,
        AI_Intention_Dead = 46,
        AI_Intention_Normal = 47,
        AI_Intention_PursuitApproach = 48,
        AI_Intention_Wait = 49,
        E_AI_MAIN_STATE = 50,
        AI_SWOP_MAINSTATE = 51,
        Pit_Intention_MainState = 52,
        /// <summary>
        /// AI_MAX follows Pit_Intention_MainState and so equals 53, the count of states 0 to 52. New
        /// states go before it so it stays the count.
        /// </summary>
        AI_MAX                                          //AI最大数量
    }

    /// <summary>
    /// 抬头朝向
    /// </summary>
    public enum AI_Dir
    {
        /// <summary>
        /// Values 0 to 7 are explicit, and Default is 0, the value an unset direction takes.
        /// </summary>
        AI_Dir_Default = 0,             //默认方向
        AI_Dir_Up = 1,                  //向上
        AI_Dir_Down = 2,                //朝下
        AI_Dir_Left = 3,                //向左
        AI_Dir_Right = 4,               //向右
        AI_Dir_Up_Down = 5,             //上下
        AI_Dir_Left_Right = 6,          //左右
        AI_Dir_NoDirChange = 7,         //朝向不变
    }
}
