/*
 * An Aura is built from an AuraTplData template. It creates a GameObject at the requested position
 * and scale, then plays its main effect, which follows that transform, at a height computed by the
 * pick manager. AuraCtrl receives AddAura messages and queues them; its Update later creates every
 * queued aura through the current entity manager. It adds each preload result to the current copy
 * and gives the new aura its data description. Destroy on the aura drops its owner and removes its
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;
using GameData;

namespace JalreRia
{
    class Aura : AnimatedEntity
    {
        private EntityBase m_Owner;
        private string mainEffectID;
        private Vector3 m_vecPos;
        private bool bActive = false;
        private BattleLogic.AuraDataDisc auraDataDisc = null;
        private AbstractVisual.EffectPlayer auraEffect = null;

        public Aura()
        {
        }

        public override bool CreateEntity(ref sEntityConstructionParam param)
        {
            // The GameObject is built only when the base CreateEntity returns false; either way
            // the method reports success.
            if (!base.CreateEntity(ref param))
            {
                // The template data must be an AuraTplData, or the cast throws an
                // InvalidCastException.
                AuraTplData tplData = (AuraTplData)param.tpltData;
                m_objMain = new GameObject("Aura" + tplData.nTemplateID.ToString());
                m_mainTrans = m_objMain.transform;
                m_mainTrans.position = param.vecPos.ToVector3();
                m_mainTrans.localScale = param.vecScale.ToVector3();
                SetActive(true);
                mainEffectID = tplData.strMainEffID;
                // The position is read back after placement; LaunchAura then replaces its height
                // before spawning the effect.
                m_vecPos = GetPos();
                LaunchAura();
            }
            return true;
        }

        private void LaunchAura()
        {
            // An empty ID or the string "0" means no main effect, and auraEffect stays null.
            if (!string.IsNullOrEmpty(mainEffectID) && mainEffectID != "0")
            {
                sEffectInit effectInit = sEffectInit.Clear;
                effectInit.bFollow = true;
                effectInit.transFollowTarg = m_mainTrans;
                // Y is replaced with the height the pick manager calculates at this point, so the
                // template's y does not decide where the effect spawns.
                m_vecPos.y = WorldManager.Instance().pickManager.CalculatePointHeigh(ref m_vecPos);
                effectInit.vecPos = m_vecPos.ToLVector3();
                // No LSEntity is passed; the effect is tied to the aura only through bFollow and
                // m_mainTrans.
                auraEffect = AbstractVisual.EffectManager.Instance().ActiveEffect(mainEffectID, (BattleLogic.LSEntity)null, ref effectInit);
                // A failed activation only logs the template and effect IDs; the aura itself stays
                // created.
                if (auraEffect == null)
                    Debug.LogError("模板ID:" + TemplateID.ToString() + "EffectID:" + mainEffectID);
                else
                    auraEffect.SetSelf(true);
            }
        }

        public override void Update()
        {
            base.Update();
            if (!Active()) return;
            if (m_objMain == null) return;
            // activeSelf ignores the parent hierarchy, so a disabled parent does not stop this
            // check from passing.
            if (!m_objMain.activeSelf) return;
            UpdateAuraAffect();
        }

        private void UpdateAuraAffect()
        {
        }

        public void SetTargetAndCamp(EntityBase target)
        {
            // A null target clears the owner but leaves the current camp unchanged.
            m_Owner = target;
            if (m_Owner != null)
                SetKindOfCamp(m_Owner.GetKindOfCamp());
        }

        public void SetAuraDataDisc(BattleLogic.AuraDataDisc auraDataDisc)
        {
            this.auraDataDisc = auraDataDisc;
        }

        public void SetCopyitemAddition(List<protocol.ItemEffInfo> add)
        {
        }

        public EntityBase GetOwner()
        {
            return m_Owner;
        }

        public void SetActive(bool bActive)
        {
        }

        public bool Active()
        {
            return bActive;
        }

        public override void Destroy(bool bRemoveAsset = false)
        {
            m_Owner = null;
            base.Destroy(bRemoveAsset);
            // Effect removal runs after the base teardown, and the reference is dropped
            // afterwards.
            AbstractVisual.EffectManager.Instance().RemoveEffect(auraEffect);
            auraEffect = null;
        }
    }

    public class AuraCtrl : IMsgPipe
    {
        /// <summary>
        /// Aura requests received since the last Update; AddAura fills the list and Update empties
        /// it after creating every entry.
        /// </summary>
        private List<BattleLogic.SAuraParam> m_listToCreateAura;

        public AuraCtrl()
        {
        }

        /// <summary>
        /// The queue exists only after this call, and Update returns early while it is still null.
        /// </summary>
        public bool Initialized(EntityManager manager)
        {
            RegisterMsg<BattleLogic.SAuraParam>((int)GameFrameworkMsg.AddAura, OnAddAura);
            m_listToCreateAura = new List<BattleLogic.SAuraParam>();
            return true;
        }

        private void CreateAura(BattleLogic.SAuraParam param)
        {
            // Only the template ID is set; position and scale keep the Clear defaults.
            sEntityConstructionParam constructParam = sEntityConstructionParam.Clear;
            constructParam.nTempID = param.auraId;
            PreLoadRes preLoadRes = WorldManager.Instance().GetCurEntityMgr().CreateEntity(constructParam);
            // A null result means nothing was created and this request is dropped.
            if (preLoadRes != null)
            {
                WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreloadEntity(preLoadRes);
                // The preload result may have no entity yet; the data description is attached only
                // when one exists, and that entity is cast to Aura.
                if (preLoadRes.mEntity != null)
                {
                    Aura aura = (Aura)preLoadRes.mEntity;
                    aura.SetAuraDataDisc(param.auraDataDisc);
                }
            }
        }

        public void OnAddAura(BattleLogic.SAuraParam param)
        {
            AddAura(param);
        }

        public void AddAura(BattleLogic.SAuraParam param)
        {
            m_listToCreateAura.Add(param);
        }

        public void LateUpdate()
        {
        }

        public void Update()
        {
            if (m_listToCreateAura == null) return;
            // Count is read again on each pass, so requests added while creating are also created
            // this frame. For example, 3 queued requests give 3 auras, and the Clear afterwards
            // empties the queue.
            for (int i = 0; i < m_listToCreateAura.Count; i++)
                CreateAura(m_listToCreateAura[i]);
            m_listToCreateAura.Clear();
        }

        public void Destroy()
        {
        }
    }
}
