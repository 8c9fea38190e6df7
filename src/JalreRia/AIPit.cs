/*
 * Sets up a pit-type AI: Init reads the pit action kind and builds, plugs in and initialises the
 * pit main intention. It also keeps an attack state ID that other code can prepare, read and
 * reset.
 */
using GameData;
using UnityEngine;
using RPGCoding;
using RPGCMS.Table;
namespace JalreRia
{
    class AIPit : AI_System
    {
        public AI_State nPrepareStateID;
        public Vector3 m_vecEndPos;
        public override void Init(object obj)
        {
            base.Init(obj);

            // 初始化意图状态
            sEntityConstructionParam param = (sEntityConstructionParam)obj;
            // This is the default attack state. ResetAttackStateID restores the same value, so
            // GetAttackStateID returns it until PrepareAttackStateID sets another.
            nPrepareStateID = AI_State.Pit_Intention_Strike;
            strPitActionKind = m_attr.GetAttrStr(AttrID.PIT_ACTION_KIND);
            m_intention = new PitIntentionMainState((int)AI_State.Pit_Intention_MainState, null, this);
            PlugInMsgPipe(m_intention);
            m_intention.Init();
        }

        public override void PrepareAttackStateID(AI_State state)
        {
            nPrepareStateID = state;
        }

        public override void ResetAttackStateID()
        {
            nPrepareStateID = AI_State.Pit_Intention_Strike;
        }
        public override AI_State GetAttackStateID()
        {
            return nPrepareStateID;
        }
    }
}
