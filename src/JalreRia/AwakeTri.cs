/*
 * Keeps an entity's AI off until its wake condition is met, then turns it on with
 * SetEnableAI(true). The condition comes from the construction parameters but is built into a
 * trigger only when MSG_PENDING_END arrives. No condition or the "see" condition wakes the AI at
 * once, while position, hit and kill conditions each create a trigger object. The position trigger
 * is tested against the current hero on every Update, and the hit and kill triggers are tested
 * from global entity-hurt and entity-killed messages. Each trigger fires once and is then
 * discarded.
 */
using System;
using GameData;
using UnityEngine;
using JalreRia;
namespace JalreRia
{
    /// <summary>
    /// 唤醒触发器
    /// </summary>
    class AwakeTri : GameComponent
    {
        public override void Init(object obj)
        {
            // The hero is looked up once, at Init. Position checks use this reference and are
            // skipped while it is null.
            curHero = WorldManager.Instance().GetCurHero();
            m_trunk = (EntityBase)m_Parent;
            sEntityConstructionParam param = (sEntityConstructionParam)obj;
            m_awakeParam = param.awakeParam;
            RegisterMsg((int)MsgID.MSG_PENDING_END, OnAwakeEvent);
            RegisterTriMsg();
        }
        public void OnAwakeEvent()
        {
            CreatTri(m_awakeParam);
        }
        public override void Update()
        {
            CheckPosTri();
        }
        public override void Destroy()
        {
            // 基类清理
            base.Destroy();
            RemoveTriMsg();
            m_awakeParam = null;
            curHero = null;
        }
        public void RegisterTriMsg()
        {
            // Global listeners are added in Init and removed in Destroy, so the component keeps
            // receiving kill and hurt messages until Destroy runs.
            Global.Messenger.AddListener<System.Object, System.Object, DgMsgID>((System.Enum)(DgMsgID.DgMsgID_EntityBeKill), new Callback<System.Object, System.Object, DgMsgID>(OnMonsterKilled));
            Global.Messenger.AddListener<long, long>((System.Enum)(DgMsgID.DgMsgID_OnEntityHurt), new Callback<long, long>(OnEntityHurt));
        }
        public void RemoveTriMsg()
        {
            Global.Messenger.RemoveListener<System.Object, System.Object, DgMsgID>((System.Enum)(DgMsgID.DgMsgID_EntityBeKill), new Callback<System.Object, System.Object, DgMsgID>(OnMonsterKilled));
            Global.Messenger.RemoveListener<long, long>((System.Enum)(DgMsgID.DgMsgID_OnEntityHurt), new Callback<long, long>(OnEntityHurt));
        }
        public void OnMonsterKilled(System.Object arg1, System.Object arg2, DgMsgID id)
        {
            try
            {
                // arg1 must be a boxed Int64. Any other type makes the unbox throw; the exception
                // is logged, and the finally block still sets the return flag.
                Int64 nKillID = (Int64)arg1;
                CheckKillTri(nKillID);
            }
            catch (Exception ex)
            {
                LSLog.LogException(ex);
            }
            finally
            {
                base.SetDoEventReturnFlag(false);
            }
        }
        public void OnEntityHurt(Int64 nNetID, Int64 userID)
        {
            CheckBeHitTri(nNetID);
            base.SetDoEventReturnFlag(false);
        }
        void CheckKillTri(Int64 nKillID)
        {
            if (killTri != null)
            {
                if (killTri.IsTrigger(nKillID))
                {
                    // Clearing the trigger after it fires makes the condition one-shot, so later
                    // messages find it null.
                    m_trunk.SetEnableAI(true);
                    killTri = null;
                }
            }
        }
        void CheckPosTri()
        {
            if (posTri != null && curHero != null)
            {
                if (posTri.IsTrigger(LSDataHelper.U3DVector2LSVector(VisualExtension.ToLVector3(curHero.GetPos()))))
                {
                    m_trunk.SetEnableAI(true);
                    posTri = null;
                }
            }
        }
        void CheckBeHitTri(Int64 nNetID)
        {
            if (beHitTri != null)
            {
                if (beHitTri.IsTrigger(nNetID))
                {
                    m_trunk.SetEnableAI(true);
                    beHitTri = null;
                }
            }
        }
        void CreatTri(AwakeParam param)
        {
            // A missing parameter or AWARK_NONE wakes the AI immediately. Condition types not
            // handled below create nothing and leave the AI off.
            if (param == null || param.type == AwarkCondType.AWARK_NONE)
            {
                m_trunk.SetEnableAI(true);
            }
            else if (param.type == AwarkCondType.AWARK_POS)
            {
                posTri = new AwakePosTri();
                posTri.posParam = param.posParam;
            }
            else if (param.type == AwarkCondType.AWARK_BEHIT)
            {
                beHitTri = new AwakeBeHitTri();
                beHitTri.nBeHitPID = param.nBeHitPID;
            }
            else if (param.type == AwarkCondType.AWARK_KILL)
            {
                killTri = new AwakeKillTri();
                killTri.nKillPID = param.nKillPID;
            }
            else if (param.type == AwarkCondType.AWARK_SEE)
            {
                // The "see" condition wakes the AI immediately, after storing fSight as
                // AttrID_cWarnDist.
                m_trunk.SetAttrDouble(AttrID.AttrID_cWarnDist, param.fSight);
                m_trunk.SetEnableAI(true);
            }
        }
        EntityBase curHero;
        AwakePosTri posTri = null;
        AwakeBeHitTri beHitTri = null;
        AwakeKillTri killTri = null;
        AwakeParam m_awakeParam;
        EntityBase m_trunk;
    }
}
