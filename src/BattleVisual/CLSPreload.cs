/*
 * Collects asset IDs for one entity template into per-environment lists (battle, city, role menu),
 * requests each one through the asset manager, and counts completions until the preload is
 * reported done. PreLoadByOther is the entry point: it resets the lists, resolves the template,
 * passes this preloader to the template's PreLoad, and then starts loading. CheckFinished runs
 * after loading starts and from the load callbacks. It marks the preload done, invokes the stored
 * callback with the template ID and sends the template's animation name to child objects. A
 * separate fashion counter drives the fitting-room path, which reports to the parent's avatar
 * instead. Instances are pooled: Init creates the lists and recycling clears them.
 */
using System;
using BattleLogic;
using UnityEngine;
using GameData;
using JalreRia;
using GameModel;
using System.Collections.Generic;
using AbstractVisual;

namespace BattleVisual
{
    /// <summary>
    /// 角色资源预加载
    /// </summary>
    public class CLSPreload : LSPreload, IPreLoad
    {

        /// <summary>
        /// 预加载总数
        /// </summary>
        public int TotalCount
        {
            get { return m_nTotalCount; }
        }
        /// <summary>
        /// 预加载完成数
        /// </summary>
        public int CurLoadedCount
        {
            get { return m_nLoadedCount; }
        }


        /// <summary>
        /// The lists are created once here; pooled reuse clears them in ResetOnRecycleByPool rather
        /// than recreating them.
        /// </summary>
        public override void Init(LSGame game, object obj)
        {
            m_listUseInBattle = new List<string>();
            m_listUseCity = new List<string>();
            m_listUseRole = new List<string>();
            m_listExtra = new List<string>();
            m_listWing = new List<string>();
            m_listFashion = new List<string>();
            m_dataEffect = DataLayer.Instance.effectData;
            m_dataSkill = DataLayer.Instance.skillTplata;
            m_assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            base.Init(game, obj);
        }

        /// <summary>
        /// 每次从对象池获取时调用
        /// </summary>
        public override void InitOnGetFromPool(object param)
        {
            // Only the cached data tables and the asset manager are refreshed on reuse; lists and
            // counters were already reset when the instance was recycled.
            m_dataEffect = DataLayer.Instance.effectData;
            m_dataSkill = DataLayer.Instance.skillTplata;
            m_assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            base.InitOnGetFromPool(param);
        }



        /// <summary>
        /// 释放资源
        /// </summary>
        public override void ResetOnRecycleByPool()
        {
            base.ResetOnRecycleByPool();

            m_bPreLoadFinished = false;
            m_bCreatLoadFinished = false;

            // Counters must return to zero, otherwise the next CheckFinished would compare against
            // totals left from the previous use.
            m_nTotalCount = 0;
            m_nLoadedCount = 0;
            m_listUseInBattle.Clear();
            m_listUseCity.Clear();
            m_listUseRole.Clear();
            m_listExtra.Clear();
            m_listWing.Clear();
            m_listFashion.Clear();
            m_nFashionTotalCount = 0;
            m_nLoadedFashionCount = 0;
        }

        /// <summary>
        /// 按模板预加载战斗资源
        /// </summary>
        public override void PreLoadByOther(int nTplID, Callback<int> callBackLoad)
        {
            // The ID is stored so CheckFinished can pass it back to callBackLoad.
            m_nTplID = nTplID;
            m_callback = callBackLoad;

            // Fresh lists discard anything gathered earlier, so assets from a previous template
            // are not requested again in this pass.
            m_listUseInBattle = new List<string>();
            m_listUseCity = new List<string>();
            m_listUseRole = new List<string>();
            m_listExtra = new List<string>();
            m_listWing = new List<string>();
            m_listFashion = new List<string>();
            m_dataEffect = DataLayer.Instance.effectData;
            m_dataSkill = DataLayer.Instance.skillTplata;
            m_assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();

            EntityTempData entityTplDB = DataLayer.Instance.entityTempData;
            m_tplData = entityTplDB.GetEntityTempByID(nTplID);
            // Falls back to building the template from monster data when no entity template has
            // this ID.
            if (null == m_tplData)
                m_tplData = entityTplDB.ParseMonsterData(nTplID);

            MatchType curMatchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
            // The environment is fixed to battle, so assets added through AddPreLoadAsset from
            // here on go into m_listUseInBattle.
            m_eEnvir = eUseEnvir.InBattle;

            m_tplData.PreLoad(this, m_eEnvir, curMatchType, false, false, 0);

            AcitvePreLoad();
        }

        /// <summary>
        /// 激活资源加载
        /// </summary>
        public override void AcitvePreLoad()
        {
            // Only the list for the current environment is requested; any other environment value
            // requests nothing.
            if (m_eEnvir == eUseEnvir.InBattle)
                DoPreLoad(m_listUseInBattle);
            else if (m_eEnvir == eUseEnvir.InCity)
                DoPreLoad(m_listUseCity);
            else if (m_eEnvir == eUseEnvir.InRole)
                DoPreLoad(m_listUseRole);

            // Completion is checked here as well as in the callbacks. An empty list gives 0 == 0
            // and finishes at once, and a character entity finishes here without waiting for its
            // loads.
            CheckFinished();
        }

        private void DoPreLoad(List<string> listLoad)
        {
            if (null == m_assetManager || null == listLoad)
                return;

            // The total is the raw list length, so duplicates added through AddPreLoadAssets are
            // requested and counted once per entry.
            m_nTotalCount = listLoad.Count;
            for (int i = 0; i < m_nTotalCount; i++)
            {
                m_assetManager.LoadAssetObject(listLoad[i], OnLoadCallBack);
            }
        }

        /// <summary>
        /// 单个资源加载完成回调
        /// </summary>
        public void OnLoadCallBack(string strAssetID, UnityEngine.Object obj)
        {
            // A failed load (null object) still counts toward progress so the total can be
            // reached, but it does not register the asset as used.
            if (obj == null)
            {
                IncreaseOk(strAssetID);
                // For characters in battle, completion comes from the IsCharacter test in
                // CheckFinished, so the check is skipped here.
                if (!(m_eEnvir == eUseEnvir.InBattle && Parent.IsCharacter))
                    CheckFinished();
                return;
            }
            // Registered against this preloader so that Destroy can release it through
            // UnloadAndRemoveUsedAsset.
            AssetManager.AddToUsedAssets(this, strAssetID);
            // In battle, a character's successful loads are recorded as used but not counted. For
            // example, 3 requested assets that all succeed leave m_nLoadedCount at 0.
            if (m_eEnvir == eUseEnvir.InBattle && Parent.IsCharacter)
            {
                return;
            }
            IncreaseOk(strAssetID);
            CheckFinished();
        }

        private void IncreaseOk(string strAssetID)
        {
            m_nLoadedCount++;
        }

        /// <summary>
        /// 添加时装需要的资源
        /// </summary>
        /// <param name="strAsset"></param>
        public void AddPerLoadFashion(string strAsset)
        {
            // Empty IDs and the ID "0" are ignored, and each asset is kept only once.
            if (string.IsNullOrEmpty(strAsset) || strAsset == "0")
                return;

            if (!m_listFashion.Contains(strAsset))
            {
                m_listFashion.Add(strAsset);
            }
        }

        public void ActivePreLoadFashion()
        {
            DoPreLoadFashion(m_listFashion);
        }

        public override void AddPreLoadBehaviorTree(string treeName)
        {
            behaviac.Workspace.Instance.LoadBehaviorTree(treeName);
        }


        #region 试衣间使用
        private void DoPreLoadFashion(List<string> listLoad)
        {
            if (null == m_assetManager || null == listLoad)
                return;

            m_nFashionTotalCount = listLoad.Count;
            // Reset on every call, so each fashion pass counts from zero even without a pool
            // recycle.
            m_nLoadedFashionCount = 0;
            for (int i = 0; i < m_nFashionTotalCount; i++)
            {
                m_assetManager.LoadAssetObject(listLoad[i], OnLoadFashionCallBack);
            }
            // With an empty list nothing is requested and no callback can arrive from this call,
            // so completion is checked here directly.
            if (m_nFashionTotalCount == 0)
                CheckFinishedFashion();
        }

        public void OnLoadFashionCallBack(string strAssetID, UnityEngine.Object obj)
        {
            // Unlike OnLoadCallBack, a null object is registered and counted the same way as a
            // success.
            AssetManager.AddToUsedAssets(this, strAssetID);
            IncreaseFashionOk(strAssetID);
            CheckFinishedFashion();
        }

        private void IncreaseFashionOk(string strAssetID)
        {
            m_nLoadedFashionCount++;
        }

        private void CheckFinishedFashion()
        {
            // Equality is tested inside callbacks, and once directly when the fashion list is
            // empty.
            if (m_nFashionTotalCount == m_nLoadedFashionCount)
            {
                // Completion is reported to the parent's avatar, viewed as a CLSAvatar.
                if (Parent.Avatar != null)
                    (Parent.Avatar as CLSAvatar).OnAvatarLoadOK();
            }
        }
        #endregion

        public override void CheckFinished()
        {
            // Finishes when every requested asset is counted or when the parent is a character.
            // For example, total 4 with loaded 4 finishes, while total 4 with loaded 2 finishes
            // only for a character.
            if (m_nTotalCount == m_nLoadedCount || Parent.IsCharacter)
            {
                SetPreLoadOK(true);
                if (m_callback != null)
                    m_callback(m_nTplID);

                // Children are told to play the template's animation from GetAniName(false) once
                // loading is done.
                if(Parent != null)
                    Parent.ProcessMsg(eMsgType.eMT_DoClientAni, m_tplData.GetAniName(false), MsgDispatchDir.ToChildren, this);
            }
        }

        public void SetPreLoadOK(bool bOK)
        {
            m_bPreLoadFinished = bOK;
        }

        /// <summary>
        /// 预加载结束
        /// </summary>
        public override bool PreLoadOK()
        {
            return m_bPreLoadFinished;
        }

        private void _AddPreLoadAsset(string strAssetID)
        {
            // Adds the ID to the list for the current environment unless it is already present, so
            // this path never creates duplicates.
            if (m_eEnvir == eUseEnvir.InBattle)
            {
                if (m_listUseInBattle.Contains(strAssetID))
                    return;
                m_listUseInBattle.Add(strAssetID);
            }
            else if (m_eEnvir == eUseEnvir.InCity)
            {
                if (m_listUseCity.Contains(strAssetID))
                    return;
                m_listUseCity.Add(strAssetID);
            }
            else if (m_eEnvir == eUseEnvir.InRole)
            {
                if (m_listUseRole.Contains(strAssetID))
                    return;
                m_listUseRole.Add(strAssetID);
            }
        }

        public override void AddPreLoadAsset(string strAssetID)
        {
            // Empty IDs and "0" are dropped before they reach a list.
            if (string.IsNullOrEmpty(strAssetID) || strAssetID.Equals("0"))
                return;

            _AddPreLoadAsset(strAssetID);
        }

        public override void AddToGlobalTplAssetId(int templateID, int useEnvir, int matchType, bool isWatchEntity)
        {
            // Passes the current environment's list, together with the template parameters, to
            // LSVisualhelper.
            if (m_eEnvir == eUseEnvir.InBattle)
            {
                LSSingleton<LSVisualhelper>.Instance.AddPreloadParam(templateID, useEnvir, matchType, isWatchEntity, m_listUseInBattle);
            }
            else if (m_eEnvir == eUseEnvir.InCity)
            {
                LSSingleton<LSVisualhelper>.Instance.AddPreloadParam(templateID, useEnvir, matchType, isWatchEntity, m_listUseCity);
            }
            else if (m_eEnvir == eUseEnvir.InRole)
            {
                LSSingleton<LSVisualhelper>.Instance.AddPreloadParam(templateID, useEnvir, matchType, isWatchEntity, m_listUseRole);
            }
        }

        public override void AddPreLoadAssets(List<string> strAssetIDs)
        {
            // Unlike AddPreLoadAsset, this path does not filter empty or "0" IDs and does not
            // check for duplicates.
            if (m_eEnvir == eUseEnvir.InBattle)
                m_listUseInBattle.AddRange(strAssetIDs);
            else if (m_eEnvir == eUseEnvir.InCity)
                m_listUseCity.AddRange(strAssetIDs);
            else if (m_eEnvir == eUseEnvir.InRole)
                m_listUseRole.AddRange(strAssetIDs);
        }

        public override void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {

        }

        public override void AddPreLoadAudio(string strAudioID)
        {
        }

        public override void AddPreLoadEffect(string strEffectID)
        {
        }

        public override void AddPreLoadCommander(int nCommanderID)
        {
            EntityTempData entityTplDB = DataLayer.Instance.entityTempData;
            CommanderTplData commanderTplData = entityTplDB.GetCommanderTplData(nCommanderID);
            if (null != commanderTplData)
            {
                MatchType curMatchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
                // Commander assets are always gathered for the battle environment with the current
                // match type; an unknown commander ID adds nothing.
                commanderTplData.PreLoad(this, eUseEnvir.InBattle, curMatchType, false, false, 0);
            }
        }

        public override void AddProLoadLSModel(string strModelName)
        {
            if (strModelName != null)
            {
                // The returned reader is not kept.
                game.DataCollection.GetModelReader(strModelName);
            }
        }

        public override void AddEffectImage(string strAssetID)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            // Releases the assets that the load callbacks registered against this instance.
            AssetManager.UnloadAndRemoveUsedAsset(this);
        }

        public override void DoDelAsset(List<string> except)
        {
            m_assetManager.DestroyPools(except);
            m_assetManager.UnloadAssetList(except);
        }

        public override List<string> GetCurUseAsset()
        {
            // Returns the battle list whatever the current environment is.
            return m_listUseInBattle;
        }

        public override void UnLoadAsset()
        {
            // Unloads the city, role, battle, extra and wing lists; the fashion list is not
            // unloaded here.
            DoUnLoad(m_listUseCity);
            DoUnLoad(m_listUseRole);
            DoUnLoad(m_listUseInBattle);
            DoUnLoad(m_listExtra);
            DoUnLoad(m_listWing);
        }

        private void DoUnLoad(List<string> list)
        {
            if (null == m_assetManager || null == list)
                return;

            int nLen = list.Count;
            for (int i = 0; i < nLen; i++)
            {
                m_assetManager.UnloadAsset(list[i]);
            }
        }

        private bool m_bPreLoadFinished = false;
        private bool m_bCreatLoadFinished = false;
        /// <summary>
        /// Progress for the environment list: the total is set in DoPreLoad and the loaded count
        /// rises in OnLoadCallBack.
        /// </summary>
        private int m_nTotalCount = 0;
        private int m_nLoadedCount = 0;

        //战斗里用
        private List<string> m_listUseInBattle = null;
        //城镇里用
        private List<string> m_listUseCity = null;
        //菜单界面
        private List<string> m_listUseRole = null;

        // 通用资源，如在战斗中：时装，翅膀
        private List<string> m_listExtra = null;

        // 侠客的翅膀资源
        private List<string> m_listWing = null;
        
        //侠客的时装资源
        private List<string> m_listFashion = null;

        //技能特效配置
        private Effectdata m_dataEffect = null;
        //技能配置
        private SkillTemplateData m_dataSkill = null;


        private AssetManager m_assetManager = null;

        /// <summary>
        /// Invoked with m_nTplID whenever CheckFinished finds loading complete.
        /// </summary>
        private Callback<int> m_callback = null;
        private int m_nTplID = 0;

        // 试衣间时装加载计数
        private int m_nFashionTotalCount = 0;   
        /// <summary>
        /// Kept separate from m_nTotalCount and m_nLoadedCount so fitting-room loads do not disturb
        /// the environment preload progress.
        /// </summary>
        private int m_nLoadedFashionCount = 0; 
    }
}
