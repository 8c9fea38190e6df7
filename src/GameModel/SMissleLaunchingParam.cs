using UnityEngine;
using System.Collections.Generic;
using GameData;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// Missle发射参数
    /// </summary>
	public struct SMissleLaunchingParam
    {
        /// <summary>
        /// 速度
        /// </summary>
        public LSVector ptVel;
        /// <summary>
        /// 加速度
        /// </summary>
        public LSVector ptAcc;
        /// <summary>
        /// 转身
        /// </summary>
        public bool bFaceRight;
        /// <summary>
        /// 最大命中次数
        /// </summary>
        public uint cMaxHitCount;

        /// <summary>
        /// 跟随目标
        /// </summary>
        public Transform transFollow;
        
        /// <summary>
        /// 锁定目标（旋转跟随）
        /// </summary>
        public Transform transLockTarget;
        /// <summary>
        /// 技能接收者，设了之后，只有此Entity会受到碰撞效果
        /// </summary>
        public List<EntityBase> listTarg;

        /// <summary>
        /// 追踪目标（修正速度）
        /// </summary>
        public EntityBase traceTarget;


        public LSVector ptPos;

        /// <summary>
        /// 发射者的技能种类，主要用于判定霸体是否打断、大招等
        /// </summary>
        public eSkillKind kind;

        /// <summary>
        /// Builds a new value on each access, with its own empty target list. A
        /// default(SMissleLaunchingParam) would leave listTarg null instead.
        /// </summary>
        public static SMissleLaunchingParam Clear
        {
            get
            {
                return new SMissleLaunchingParam { ptPos = LSVector.Zero, ptVel = LSVector.Zero, ptAcc = LSVector.Zero, bFaceRight = false, cMaxHitCount = 0, transFollow = null, transLockTarget = null,listTarg = new List<EntityBase>(), traceTarget = null, kind = eSkillKind.unknow};
            }
        }
    }
}
