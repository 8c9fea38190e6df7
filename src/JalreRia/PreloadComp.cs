/*
 * Collects the asset IDs an entity needs and loads or unloads them through the asset manager,
 * keeping separate lists for battle, city, role, extra and wing assets. Init and the SELF_LOAD
 * handler pick an environment in m_eEnvir and ask the entity template to preload into this
 * component. Its IPreLoad methods route each asset ID into the list for that environment, and
 * AcitvePreLoad then loads that list. Each load callback increments a counter; when the loaded
 * count equals the total, ENTITY_ACTION_LOADED and ENTITY_PRELOAD_COMPLETE are sent to the parent.
 * Wing assets have their own list, counters and ENTITY_WING_LOADED message, and the SELF_PRELOAD
 * handler fills a caller-supplied IPreLoad instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cs;
using GameData;
using GameModel;
using AbstractVisual;
using Framework;
using Random = System.Random;

namespace JalreRia
{
    /// <summary>
    /// 预加载组件
    /// 负责实体资源的加载与卸载
    /// </summary>
    public class PreloadComp : GameComponent, IPreLoad, ILoadResult
    {
        /// <summary>
        /// Set by CheckFinished once every load from the last DoPreLoad has called back; read
        /// through PreLoadOK.
        /// </summary>
        bool m_bPreLoadFinished = false;
        /// <summary>
        /// Changed and read only through SetCreatLoadOK and CreatLoadOK.
        /// </summary>
        bool m_bCreatLoadFinished = false;

        /// <summary>
        /// The number of assets requested by the last DoPreLoad and the number of callbacks
        /// received so far; CheckFinished compares the two.
        /// </summary>
        int m_nTotalCount = 0;
        int m_nLoadedCount = 0;

        /// <summary>
        /// Asset IDs per environment; m_eEnvir decides which list receives new IDs and which gets
        /// loaded. The IDs stay in the lists after loading so they can be unloaded later.
        /// </summary>
        List<string> m_listUseInBattle = null;
        List<string> m_listUseCity = null;
        List<string> m_listUseRole = null;
        List<string> m_listExtra = null;
        List<string> m_listWing = null;

        Effectdata m_dataEffect = null;
        SkillTemplateData m_dataSkill = null;
        AssetManager m_assetManager = null;
        NpcModelData m_dataNpcData = null;

        EntityTplData m_tplData = null;
        /// <summary>
        /// Selects the target list for every Add method and for AcitvePreLoad. Its initial value
        /// matches none of the branches, so IDs added before Init sets it are dropped.
        /// </summary>
        eUseEnvir m_eEnvir = eUseEnvir.enuseEnvir_FireFirst;

        public override void Init(object obj)
        {
            // Both handlers are reached through the message system with the scene type as their
            // second argument.
            this.RegisterMsg<bool, eSceneType>((int)DgMsgID.SELF_LOAD, OnLoadHeroBattle);
            this.RegisterMsg<IPreLoad, eSceneType>((int)DgMsgID.SELF_PRELOAD, OnPreLoadHeroBattle);

            m_listUseInBattle = new List<string>();
            m_listUseCity = new List<string>();
            m_listUseRole = new List<string>();
            m_listExtra = new List<string>();
            m_listWing = new List<string>();


            m_dataEffect = DataLayer.Instance.effectData;
            m_dataSkill = DataLayer.Instance.skillTplata;
            m_assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            m_dataNpcData = DataLayer.Instance.npcModelData;


            // obj must be an sEntityConstructionParam, or the cast throws.
            sEntityConstructionParam info = (sEntityConstructionParam)obj;
            m_tplData = info.tpltData;

            MatchType type = ModelLayer.Instance.matchModuleModel.m_curMatchType;

            // The environment is chosen by case. The lobby loads city assets plus NPC assets.
            // Create-role or newbie inside a BattleScene loads battle assets plus skill video
            // assets, and create-role or newbie elsewhere loads role assets. Every other case
            // loads battle assets without the skill extras.
            if (WorldManager.Instance().IsInLobby())
            {
                m_eEnvir = eUseEnvir.enuseEnvir_City;

                m_tplData.PreLoad(this, m_eEnvir, type, false, false);

                // When GetNpcInfo finds an entry for the object ID, that NPC's assets are added to
                // the same city list before loading starts.
                NpcInfo npc = m_dataNpcData.GetNpcInfo(info.nObjID);
                if (npc != null)
                {
                    npc.PreLoad(this);
                }

                AcitvePreLoad();
            }
            else if (WorldManager.Instance().IsCreateRole() || WorldManager.Instance().IsInNewbie())
            {
                if (WorldManager.Instance().GetCurScene() is BattleScene)
                {
                    m_eEnvir = eUseEnvir.enuseEnvir_FireFinish;

                    m_tplData.PreLoad(this, m_eEnvir, type, false, false);
                    // LoadBattleRes calls AcitvePreLoad itself at its end, so this branch doesn't
                    // call it again.
                    this.LoadBattleRes(m_tplData);
                }
                else
                {
                    m_eEnvir = eUseEnvir.enuseEnvir_Role;
                    m_tplData.PreLoad(this, m_eEnvir, type);
                    this.AcitvePreLoad();
                }
            }
            else
            {
                m_eEnvir = eUseEnvir.enuseEnvir_FireFinish;

                m_tplData.PreLoad(this, m_eEnvir, type, false, false);
                AcitvePreLoad();
            }
        }

        /// <summary>
        /// 检查玩家的资源，不需要区分是否在战斗场景
        /// </summary>
        /// <param name="load"></param>
        void CheckAvatarLoad(IPreLoad load)
        {
            // When the entity has a nonzero nActorAvatar attribute, the avatar's assets are added
            // to the supplied IPreLoad, not to this component's lists.
            AttributeComp comp = m_Parent.GetComponent<AttributeComp>();
            if (comp != null)
            {
                if (comp.GetAttrDouble(AttrID.nActorAvatar) != 0)
                {
                    double nAvatarID = comp.GetAttrDouble(AttrID.nActorAvatar);

                    AvatarTemplate unlockdata = DataLayer.Instance.avaterData.GetAvatarInfoById((int)nAvatarID);
                    if (unlockdata != null)
                    {
                        unlockdata.PreLoad(load);
                    }
                }
            }
        }

        public override void Destroy()
        {
            // After clearing and nulling, DoUnLoad and DoPreLoad return early for these lists, so
            // UnLoadAsset has to run before Destroy to release the assets.
            if (m_listUseCity != null) m_listUseCity.Clear();
            if (m_listUseRole != null) m_listUseRole.Clear();
            if (m_listUseInBattle != null) m_listUseInBattle.Clear();
            if (m_listExtra != null) m_listExtra.Clear();
            if (m_listWing != null) m_listWing.Clear();

            m_listUseCity = null;
            m_listUseRole = null;
            m_listUseInBattle = null;
            m_listExtra = null;
            m_listWing = null;
        }

        public override void Update() { }
        public override void LateUpdate() { }

        public void OnLoadHeroBattle(bool bLoad, eSceneType type)
        {
            this.SetDoEventReturnFlag(false);

            MatchType matchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;

            // The loaded counter restarts here; DoPreLoad resets only the total.
            m_nLoadedCount = 0;
            if (m_tplData != null)
            {
                // Loading while in the lobby scene does nothing. Unloading (bLoad false) releases
                // the battle assets first and then reloads the city list.
                if (bLoad)
                {
                    if (type != eSceneType.LOBBY_SCENE)
                    {
                        m_eEnvir = eUseEnvir.enuseEnvir_FireFinish;

                        m_tplData.PreLoad(this, m_eEnvir, matchType, false, false);
                        this.LoadBattleRes(m_tplData);
                    }
                }
                else
                {
                    this.UnLoadBattleRes();

                    m_eEnvir = eUseEnvir.enuseEnvir_City;
                    m_tplData.PreLoad(this, eUseEnvir.enuseEnvir_City, matchType);
                    this.AcitvePreLoad();
                }
            }
        }

        public void OnPreLoadHeroBattle(IPreLoad preLoad,eSceneType type)
        {
            MatchType matchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;

            this.SetDoEventReturnFlag(false);
            // Only m_eEnvir changes on this component; the template's assets and the avatar assets
            // go into the caller's preLoad, and nothing is loaded here.
            if (type == eSceneType.LOBBY_SCENE)
            {
                m_eEnvir = eUseEnvir.enuseEnvir_City;
                m_tplData.PreLoad(preLoad, eUseEnvir.enuseEnvir_City, matchType);
            }
            else
            {                
               m_eEnvir = eUseEnvir.enuseEnvir_FireFinish;
               m_tplData.PreLoad(preLoad, m_eEnvir, matchType);
            }
            this.CheckAvatarLoad(preLoad);
        }

        /// <summary>
        /// 预加载角色资源（待使用）
        /// </summary>
        private void PreLoadBattleRes(IPreLoad preLoad,EntityTplData tplData)
        {
            // Walks the same skill data as LoadBattleRes, but adds into the supplied preLoad and
            // starts no loading.
            if (tplData.dicListSkill != null)
            {
                foreach (KeyValuePair<int, List<int>> pair in tplData.dicListSkill)
                {
                    for (int j = 0, m = pair.Value.Count; j < m; j++)
                    {
                        XplSkillTemplateNew.StructSkillTemplateNew skillNewData = null;
                        // Entries whose lookup leaves skillNewData null, or whose video data is
                        // null, are skipped.
                        m_dataSkill.GetSkillData(pair.Value[j], 1, ref skillNewData);

                        if (skillNewData != null && skillNewData.m_oVideoData != null)
                        {
                            if (!string.IsNullOrEmpty(skillNewData.m_oVideoData.m_strstrVideoAsset)
                                && !skillNewData.m_oVideoData.m_strstrVideoAsset.Equals("0"))
                            {
                                preLoad.AddPreLoadAsset(skillNewData.m_oVideoData.m_strstrVideoAsset);
                            }
                            if (!string.IsNullOrEmpty(skillNewData.m_oVideoData.m_strSkillNameAtlas)
                                && !skillNewData.m_oVideoData.m_strSkillNameAtlas.Equals("0"))
                            {
                                preLoad.AddPreLoadAsset(skillNewData.m_oVideoData.m_strSkillNameAtlas);
                            }
                            if (!string.IsNullOrEmpty(skillNewData.m_oVideoData.m_strHetiUISound)
                                && !skillNewData.m_oVideoData.m_strHetiUISound.Equals("0"))
                            {
                                preLoad.AddPreLoadAsset(skillNewData.m_oVideoData.m_strHetiUISound);
                            }
                        }
                    }
                }
            }
        }
        
        private void LoadBattleRes(EntityTplData tplData)
        {
            // For every skill ID list in the template, adds each skill's video asset, name atlas
            // and UI sound to the current environment's list. Empty or "0" IDs are skipped, and
            // loading starts after the walk.
            if (tplData.dicListSkill != null)
            {
                foreach (KeyValuePair<int, List<int>> pair in tplData.dicListSkill)
                {
                    for (int j = 0, m = pair.Value.Count; j < m; j++)
                    {
                        XplSkillTemplateNew.StructSkillTemplateNew skillNewData = null;
                        m_dataSkill.GetSkillData(pair.Value[j], 1, ref skillNewData);

                        if (skillNewData != null && skillNewData.m_oVideoData != null)
                        {
                            if (!string.IsNullOrEmpty(skillNewData.m_oVideoData.m_strstrVideoAsset)
                                && !skillNewData.m_oVideoData.m_strstrVideoAsset.Equals("0"))
                            {
                                AddPreLoadAsset(skillNewData.m_oVideoData.m_strstrVideoAsset);
                            }
                            if (!string.IsNullOrEmpty(skillNewData.m_oVideoData.m_strSkillNameAtlas)
                                && !skillNewData.m_oVideoData.m_strSkillNameAtlas.Equals("0"))
                            {
                                AddPreLoadAsset(skillNewData.m_oVideoData.m_strSkillNameAtlas);
                            }
                            if (!string.IsNullOrEmpty(skillNewData.m_oVideoData.m_strHetiUISound)
                                && !skillNewData.m_oVideoData.m_strHetiUISound.Equals("0"))
                            {
                                AddPreLoadAsset(skillNewData.m_oVideoData.m_strHetiUISound);
                            }
                        }
                    }
                }
            }

            this.AcitvePreLoad();
        }

        /// <summary>
        /// 卸载战场相关资源
        /// </summary>
        private void UnLoadBattleRes()
        {
            // Clearing after unloading lets the next battle preload start from an empty battle
            // list.
            this.DoUnLoad(m_listUseInBattle);
            m_listUseInBattle.Clear();
        }


        /// <summary>
        /// Adds an ID to the current environment's list only if it isn't there yet, so repeated
        /// template entries are loaded once. It does no empty or "0" filtering; AddPreLoadAsset
        /// does that before calling it.
        /// </summary>
        private void _AddPreLoadAsset(string strAssetID)
        {
            if (m_eEnvir == eUseEnvir.enuseEnvir_FireFinish)
            {
                if ( m_listUseInBattle.Contains(strAssetID) )
                    return;
                m_listUseInBattle.Add(strAssetID);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_City)
            {
                if (m_listUseCity.Contains(strAssetID))
                    return;
                m_listUseCity.Add(strAssetID);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_Role)
            {
                if (m_listUseRole.Contains(strAssetID))
                    return;
                m_listUseRole.Add(strAssetID);
            }
        }

        #region implement IPreLoad   

        public virtual void AddPreLoadAsset(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID) || strAssetID.Equals("0")) return;
            this._AddPreLoadAsset(strAssetID);
        }
        
        public virtual void AddToGlobalTplAssetId(int templateID, int useEnvir, int matchType, bool isWatchEntity)
        {
            if (m_eEnvir == eUseEnvir.enuseEnvir_FireFinish)
            {
                // Hands the current environment's list to LSVisualhelper together with the
                // template parameters, so that helper adds to the list directly.
                LSSingleton<LSVisualhelper>.Instance.AddPreloadParam(templateID, useEnvir, matchType, isWatchEntity, m_listUseInBattle);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_City)
            {
                LSSingleton<LSVisualhelper>.Instance.AddPreloadParam(templateID, useEnvir, matchType, isWatchEntity, m_listUseCity);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_Role)
            {
                LSSingleton<LSVisualhelper>.Instance.AddPreloadParam(templateID, useEnvir, matchType, isWatchEntity, m_listUseRole);
            }
        }

        public virtual void AddPreLoadAssets(List<string> strAssetIDs)
        {
            // AddRange skips the duplicate check that _AddPreLoadAsset makes, so an ID already
            // present appears twice and DoPreLoad requests it twice.
            if (m_eEnvir == eUseEnvir.enuseEnvir_FireFinish)
            {
                m_listUseInBattle.AddRange(strAssetIDs);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_City)
            {
                m_listUseCity.AddRange(strAssetIDs);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_Role)
            {
                m_listUseRole.AddRange(strAssetIDs);
            }
        }

        public virtual void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {
        }

        public virtual void AddPreLoadBehaviorTree(string treeName)
        {
        }

        public virtual void AddPreLoadAudio(string strAudioID)
        {
            this.AddPreLoadAsset(strAudioID);
        }

        public virtual void AddPreLoadEffect(string strEffectID)
        {
            if (string.IsNullOrEmpty(strEffectID) || strEffectID.Equals("0")) return;

            // The effect ID is mapped to its asset ID first. Child asset IDs from the resource
            // list's bundle info are then added as well, through _AddPreLoadAsset without the
            // empty or "0" check.
            string strAssetID = m_dataEffect.GetAssetIDByEffID(strEffectID);
            if (string.IsNullOrEmpty(strAssetID) || strAssetID.Equals("0")) return;
            
            this.AddPreLoadAsset(strAssetID);

            ResourselistData dataRes = FileSystem.Instance().GetResData();
            sAssetInfo infoRes = sAssetInfo.zero;

            dataRes.GetAssetBundleInfo(strAssetID, ref infoRes);
            if (infoRes.childListAssetID != null && infoRes.childListAssetID.Count > 0)
            {
                for (int i = 0; i < infoRes.childListAssetID.Count; i++)
                {
                    this._AddPreLoadAsset(infoRes.childListAssetID[i]);
                }
            }
        }

        public virtual void AddPreLoadCommander(int nCommanderID)
        {
            EntityTempData tempData = DataLayer.Instance.entityTempData;
            CommanderTplData data = tempData.GetCommanderTplData(nCommanderID);
            if (data != null)
            {
                MatchType type = ModelLayer.Instance.matchModuleModel.m_curMatchType;                
                // Commander assets are gathered with the battle environment, but they land in
                // whichever list m_eEnvir selects at the time.
                data.PreLoad(this, eUseEnvir.enuseEnvir_FireFinish, type);
            }
        }

        public virtual void AddProLoadLSModel(string strModelName)
        {
            if (strModelName != null)
            {
                if (WorldManager.Instance().CurLSGame != null)
                {
                    // Only requests the model reader from the current game's data collection; no
                    // ID is added to any list.
                    WorldManager.Instance().CurLSGame.DataCollection.GetModelReader(strModelName);
                }
            }
        }

        public virtual void AddEffectImage(string strAssetID)
        {
        }
        #endregion

        public virtual void AcitvePreLoad()
        {
            if (m_eEnvir == eUseEnvir.enuseEnvir_FireFinish)
            {
                this.DoPreLoad(m_listUseInBattle);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_City)
            {
                this.DoPreLoad(m_listUseCity);
            }
            else if (m_eEnvir == eUseEnvir.enuseEnvir_Role)
            {
                this.DoPreLoad(m_listUseRole);
            }

            // Called even when no load started, so an empty list (total 0, loaded 0) reports
            // completion at once.
            this.CheckFinished();            
        }

        void DoPreLoad(List<string> listLoad)
        {
            if (m_assetManager == null || listLoad == null) return;

            // The total is fixed before the loop, so callbacks that arrive during it compare
            // against the full count.
            m_nTotalCount = listLoad.Count;
           
            for (int i = 0; i < m_nTotalCount; i++)
            {
                m_assetManager.LoadAssetObject(listLoad[i], OnLoadCallBack);
            }
        }

        public void OnLoadCallBack(string strAssetID, UnityEngine.Object obj)
        {
            // A failed load still counts toward the total and is checked for completion like any
            // other.
            this.IncreaseOk(strAssetID);

            if (obj == null) { this.CheckFinished(); return; }

            this.CheckFinished();
        }

        void IncreaseOk(string strAssetID)
        {
            m_nLoadedCount++;
        }


        void CheckFinished()
        {
            // For example, three assets requested give a total of 3; the third callback, success
            // or failure, makes the loaded count 3 and fires both messages.
            if (m_nTotalCount == m_nLoadedCount)
            {
                this.SetPreLoadOK(true);
                // ENTITY_ACTION_LOADED carries the template's animation name and
                // ENTITY_PRELOAD_COMPLETE carries its template ID, both dispatched to the parent.
                m_Parent.ProcessMsg<string>((int)DgMsgID.ENTITY_ACTION_LOADED,m_tplData.GetAniName() ,MsgDispatchDir.DISPATCH_TO_PARENT, this, 0);

                m_Parent.ProcessMsg<int>((int)DgMsgID.ENTITY_PRELOAD_COMPLETE, m_tplData.nTemplateID, MsgDispatchDir.DISPATCH_TO_PARENT, this, 0);
            }
        }

        public void SetPreLoadOK(bool bOK)
        {
            m_bPreLoadFinished = bOK;
        }

        public bool PreLoadOK()
        {
            return m_bPreLoadFinished;
        }

        public void SetCreatLoadOK(bool bFinish)
        {
            m_bCreatLoadFinished = bFinish;
        }

        public bool CreatLoadOK()
        {
            return m_bCreatLoadFinished;
        }

        #region Wing
        int m_nWingTotalCount = 0;
        int m_nLoadedWingCount = 0; 
        /// <summary>
        /// 添加翅膀资源
        /// </summary>
        /// <param name="strAsset"></param>
        public void AddPerLoadWing(string strAsset)
        {
            // Empty and "0" IDs are ignored, and duplicates are kept out.
            if (string.IsNullOrEmpty(strAsset) || strAsset == "0") return;

            if (!m_listWing.Contains(strAsset))
            {
                m_listWing.Add(strAsset);
            }
        }

        public void ActivePreLoadWing()
        {
            this.DoPreLoadWing(m_listWing);
        }

        void DoPreLoadWing(List<string> listLoad)
        {
            if (m_assetManager == null || listLoad == null) return;

            // Unlike DoPreLoad, this resets the loaded count itself. With an empty wing list no
            // callback arrives, so ENTITY_WING_LOADED isn't sent.
            m_nWingTotalCount = listLoad.Count;
            m_nLoadedWingCount = 0;
            for (int i = 0; i < m_nWingTotalCount; i++)
            {
                m_assetManager.LoadAssetObject(listLoad[i], OnLoadWingCallBack);
            }
        }

        public void OnLoadWingCallBack(string strAssetID, UnityEngine.Object obj)
        {
            this.IncreaseWingOk(strAssetID);
            
            this.CheckFinishedWing();
        }

        void IncreaseWingOk(string strAssetID)
        {
            m_nLoadedWingCount++;
        }
        void CheckFinishedWing()
        {
            if (m_nWingTotalCount == m_nLoadedWingCount)
            {
                m_Parent.ProcessMsg((int)DgMsgID.ENTITY_WING_LOADED, MsgDispatchDir.DISPATCH_TO_PARENT, this, 0);
            }
        }
        #endregion

        #region 额外的资源(例如运镜涉及的场景特效)
        /// <summary>
        /// 添加额外的资源
        /// </summary>
        /// <param name="strAsset"></param>
        public void AddExtraAsset(string strAsset)
        {
            // Only a duplicate check is made here, with no empty or "0" filtering.
            if( !m_listExtra.Contains(strAsset) )
                m_listExtra.Add(strAsset);
        }
        #endregion

        public void UnLoadAsset()
        {
            // The lists are unloaded but kept; Destroy clears them.
            this.DoUnLoad(m_listUseCity);
            this.DoUnLoad(m_listUseRole);
            this.DoUnLoad(m_listUseInBattle);
            this.DoUnLoad(m_listExtra);
            this.DoUnLoad(m_listWing);
        }

        void DoUnLoad(List<string> list)
        {
            if (m_assetManager == null || list == null) return;

            int nCount = list.Count;
            for (int i = 0; i < nCount; i++)
            {
                // Each ID is unloaded once for every time it occurs in the list.
                m_assetManager.UnloadAsset(list[i]);
            }
        }
    }
}
