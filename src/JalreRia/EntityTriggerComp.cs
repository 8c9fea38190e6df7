/*
 * Fires guide events from the current stage's trigger data, loaded only for the current hero.
 * Entries with isEnterTrigger 0 fire on each ENTER_SCENE. Entries with 2 fire once when the entity
 * comes within 0.5 units of their target position, and entries with 1 fire on Destroy. Update
 * reloads the data whenever the stage ID changes, and m_isTrigger holds one fired flag per entry,
 * in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;
using GameData;

namespace JalreRia
{
    public class EntityTriggerComp : GameFramework.GameComponent
    {
        List<EntityTriggerData> m_MyTriggerData = null;
        List<SkillFinishTriggerData> m_skillFinishTriggerData = null;
        List<bool> m_isTrigger = new List<bool>();
        /// <summary>
        /// The stage ID the data was loaded for; Update compares it each frame to spot a scene
        /// change.
        /// </summary>
        int m_lastStageId = 0;

        public EntityTriggerComp()
        {
        }

        private void InitData()
        {
            // The flags are reset first, so after a reload every proximity entry can fire again.
            m_isTrigger.Clear();
            EntityBase entity = this.m_Parent as EntityBase;
            if (WorldManager.Instance().GetCurScene() != null)
            {
                m_lastStageId = WorldManager.Instance().GetCurScene().GetStageID();
                // Only the current hero gets entity trigger data (key 0 for this stage); other
                // entities keep their existing list, which starts as null.
                if (entity == WorldManager.Instance().GetCurHero()) { m_MyTriggerData = WorldManager.Instance().GuideManager.GetEntityTriggerData(0, WorldManager.Instance().GetCurScene().GetStageID()); };
                m_skillFinishTriggerData = WorldManager.Instance().GuideManager.GetSkillTriggerData();
            }
            // One false flag per entry keeps m_isTrigger aligned by index with m_MyTriggerData.
            if (m_MyTriggerData != null)
            {
                foreach (var v in m_MyTriggerData)
                {
                        m_isTrigger.Add(false);
                }
            }

        }

        public override void Init(object obj)
        {
            RegisterMsg((int)MsgID.ENTER_SCENE, EntityEnter);
            InitData();
            base.Init(obj);
        }

        /// <summary>
        /// 每次场景切换都会触发
        /// </summary>
        public void EntityEnter()
        {
            SetDoEventReturnFlag(false);
            if (m_MyTriggerData!=null)
            {
                foreach (var v in m_MyTriggerData)
                {
                    if(v.isEnterTrigger == 0)
                    {
                         WorldManager.Instance().GuideManager.BroadCastGuidEvent(v.EventId);
                    }
                }
            }
        }

        public override void Update()
        {
            // Without a current scene, no reload happens and the old data stays.
            if (WorldManager.Instance().GetCurScene() != null && m_lastStageId != WorldManager.Instance().GetCurScene().GetStageID())//检查场景链条，切换时初始化数据
            {
                InitData();
            }

            if (m_MyTriggerData != null)
            {
                // index follows the entry position so the matching flag in m_isTrigger is read and
                // set.
                int index = -1;
                foreach (var v in m_MyTriggerData)
                {
                    index++;
                    if (v.isEnterTrigger == 2)
                    {
                        // The distance must be strictly below 0.5. An entity 0.4 units from the
                        // target fires once, and later frames skip the entry because its flag is
                        // set.
                        if (!m_isTrigger[index] && Vector3.Distance(v.targetPosition.ToVector3(), (this.m_Parent as EntityBase).GetPos()) < 0.5f)
                        {
                            WorldManager.Instance().GuideManager.BroadCastGuidEvent(v.EventId);
                            m_isTrigger[index] = true;
                        }
                    }
                }
            }

            base.Update();
        }

        public override void Destroy()
        {
            if (m_MyTriggerData != null)
            {
                foreach (var v in m_MyTriggerData)
                {
                    if (v.isEnterTrigger == 1)
                    {
                        WorldManager.Instance().GuideManager.BroadCastGuidEvent(v.EventId);
                    }
                }
                // Clearing the list stops further proximity checks until a stage change reloads
                // it.
                m_MyTriggerData = null;
            }
            base.Destroy();
        }
    }
}
