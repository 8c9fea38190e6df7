/*
 * Collects the asset ids an entity template wants preloaded, loads them through the AssetManager
 * and reports when every load has called back. Init creates the lists, passes this component to
 * the template's PreLoad so ids can be added through the IPreLoad methods here, and then starts
 * loading. CheckFinished then sends PreLoad_FINISHED down the entity with the template's animation
 * name and sets the finished flag. Fashion assets use their own list and counters, and their
 * completion calls the avatar's OnAvatarLoadOK. Destroy unloads both lists, sharing usage tracking
 * with the city's CityScenePreLoad so assets another player still uses stay loaded.
 */
namespace JalreRia
{
    using System.Collections.Generic;
    using AbstractVisual;
    using GameData;
    using UnityEngine;

    public class CityEntityPreload : GameComponent, IPreLoad, ILoadResult
    {
        public int                     TotalCount      { get { return m_nTotalCount; } }
        public int CurLoadedCount { get { return m_nLoadedCount; } }

        /// <summary>
        /// Set by CheckFinished when the counts match; Init never sets it when the template is
        /// missing.
        /// </summary>
        private          bool                    m_bPreLoadFinished    = false;
        private          int                     m_nTotalCount         = 0;
        private          int                     m_nLoadedCount        = 0;
        private          List<string>            m_listUseInBattle     = null;
        private          List<string>            m_listFashion         = null;
        private          Effectdata              m_dataEffect          = null;
        private          AssetManager            m_assetManager        = null;
        private          EntityTplData           m_tplData             = null;
        private          Callback<int>           m_callback            = null;
        private          int                     m_nTplID              = 0;
        private          int                     m_nFashionTotalCount  = 0;
        private          int                     m_nLoadedFashionCount = 0;

        /// <summary>
        /// Null when no city game is running; every use below checks for this and then skips or
        /// falls back.
        /// </summary>
        private CityScenePreLoad cityScenePreLoad
        {
            get
            {
                if (WorldManager.Instance().m_CityGame == null)
                {
                    return null;
                }

                return WorldManager.Instance().m_CityGame.CityScenePreLoad;
            }
        }

        public override void Init(object obj)
        {
            // The lists exist before m_tplData.PreLoad receives this component, so any ids it adds
            // go into these lists.
            m_listUseInBattle = new List<string>();
            m_listFashion     = new List<string>();
            m_dataEffect      = DataLayer.Instance.effectData;
            m_assetManager    = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            base.Init(obj);
            EntityTempData dataEntity = DataLayer.Instance.entityTempData;
            m_tplData = dataEntity.GetEntityTempByID(Parent.TemplateID);

            // With no template, nothing is loaded and Init returns before AcitvePreLoad, so Init
            // itself sends no finished message.
            if (m_tplData == null)
            {
                LSLog.LogError("entity not find TemplateID" + Parent.TemplateID.ToString());
                return;
            }

            // Uses the OUTBATTLE environment and no match type; the UI flag is passed through from
            // the entity.
            m_tplData.PreLoad(this, eUseEnvir.OUTBATTLE, MatchType.NONE, false, Parent.IsUIEntity, 0);
            AcitvePreLoad();
        }

        // Preload 强制处理完的时候，就不回调.所以开放出来接口。
        public void AcitvePreLoad()
        {
            // With an empty list both counts are 0, so the CheckFinished that follows reports
            // completion at once.
            DoPreLoad(m_listUseInBattle);
            CheckFinished();
        }

        public virtual void AddPreLoadBehaviorTree(string treeName)
        {
        }

        private void DoPreLoad(List<string> listLoad)
        {
            if (m_assetManager == null || listLoad == null)
            {
                return;
            }

            // Both counts restart on each call, so a second activation counts only its own loads.
            m_nTotalCount = listLoad.Count;
            m_nLoadedCount = 0;

            for (int i = 0; i < m_nTotalCount; i++)
            {
                m_assetManager.LoadAssetObject(listLoad[i], OnLoadCallBack);
            }
        }

        public void OnLoadCallBack(string strAssetID, Object obj)
        {
            // A failed load is still counted and checked for finish, so a failed last load does
            // not hold completion back; it is not registered as used.
            IncreaseOk(strAssetID);

            if (obj == null)
            {
                CheckFinished();
                return;
            }

            CheckFinished();
            if (cityScenePreLoad != null)
            {
                cityScenePreLoad.AddUseAsset(strAssetID);
            }
        }

        private void IncreaseOk(string strAssetID)
        {
            m_nLoadedCount++;
        }

        /// <summary>
        /// Skips null, empty and "0" ids, and keeps each id only once.
        /// </summary>
        public void AddPerLoadFashion(string strAsset)
        {
            if (string.IsNullOrEmpty(strAsset) || strAsset == "0") {
                return;
            }

            if (!m_listFashion.Contains(strAsset)) {
                m_listFashion.Add(strAsset);
            }
        }

        /// <summary>
        /// Can be called separately from AcitvePreLoad; it restarts the fashion counters for the
        /// whole list.
        /// </summary>
        public void ActivePreLoadFashion()
        {
            DoPreLoadFashion(m_listFashion);
        }

        private void DoPreLoadFashion(List<string> listLoad)
        {
            if (m_assetManager == null || listLoad == null)
            {
                return;
            }

            m_nFashionTotalCount = listLoad.Count;
            m_nLoadedFashionCount = 0;

            for (int i = 0; i < m_nFashionTotalCount; i++)
            {
                m_assetManager.LoadAssetObject(listLoad[i], OnLoadFashionCallBack);
            }
            if (m_nFashionTotalCount == 0)
            {
                CheckFinishedFashion();
            }
        }

        public void OnLoadFashionCallBack(string strAssetID, Object obj)
        {
            // Counted before the null check, so a failed fashion load still counts toward
            // completion but is not registered as used.
            IncreaseFashionOk(strAssetID);
            CheckFinishedFashion();

            if (obj == null)
            {
                return;
            }

            // preload判断是否load，判断不了时装的情况，这里做下刷新判断
            if (cityScenePreLoad != null)
            {
                cityScenePreLoad.AddUseAsset(strAssetID);
            }
        }

        private void IncreaseFashionOk(string strAssetID)
        {
            m_nLoadedFashionCount++;
        }

        private void CheckFinishedFashion()
        {
            // Checked in each callback, and once directly when the fashion list is empty.
            if (m_nFashionTotalCount == m_nLoadedFashionCount)
            {
                if (Parent.Avatar != null) Parent.Avatar.OnAvatarLoadOK();
            }
        }

        /// <summary>
        /// Fires every time it is checked while the counts are equal, and sends the message in the
        /// DOWN direction. m_tplData must be non-null here, which is true after Init has found the
        /// template.
        /// </summary>
        public void CheckFinished()
        {
            if (m_nTotalCount == m_nLoadedCount) {
                if (m_callback != null) m_callback(m_nTplID);
                if (Parent != null)
                {
                    Parent.ProcessMsg(EntityMsgId.PreLoad_FINISHED, m_tplData.GetAniName(Parent.IsUIEntity), MsgDispatchDir.DOWN, this, 0);
                }
                SetPreLoadOK(true);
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

        private void _AddPreLoadAsset(string strAssetID)
        {
            if (m_listUseInBattle.Contains(strAssetID))
            {
                return;
            }

            m_listUseInBattle.Add(strAssetID);
        }

        /// <summary>
        /// _AddPreLoadAsset then drops duplicates, so each accepted id is loaded and counted once.
        /// </summary>
        public void AddPreLoadAsset(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID) || strAssetID.Equals("0"))
            {
                return;
            }

            _AddPreLoadAsset(strAssetID);
        }

        /// <summary>
        /// Passes the battle list to LSVisualhelper.AddPreloadParam together with the template
        /// parameters.
        /// </summary>
        public virtual void AddToGlobalTplAssetId(int templateID, int eUseEnvir, int matchType, bool isWatchEntity)
        {
            LSVisualhelper.Instance.AddPreloadParam(templateID, eUseEnvir, matchType, isWatchEntity, m_listUseInBattle);
        }

        /// <summary>
        /// Unlike AddPreLoadAsset, this does no filtering or duplicate check, so a repeated id is
        /// loaded and counted again.
        /// </summary>
        public virtual void AddPreLoadAssets(List<string> strAssetIDs)
        {
            m_listUseInBattle.AddRange(strAssetIDs);
        }

        public void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {
        }

        // 处理预加载，会导致战斗预处理，导致英雄头上显示英雄Buff
        public void AddPreLoadAudio(string strAudioID)
        {
        }

        /// <summary>
        /// Looks up the commander template and preloads it for OUTSINGLEBATTLE with the current
        /// match type; an unknown id is ignored.
        /// </summary>
        public void AddPreLoadCommander(int nCommanderID)
        {
            EntityTempData    dataEntity = DataLayer.Instance.entityTempData;
            CommanderTplData tplData    = dataEntity.GetCommanderTplData(nCommanderID);

            if (tplData != null)
            {
                MatchType matchType = GameModel.ModelLayer.Instance.matchModuleModel.m_curMatchType;
                tplData.PreLoad(this, eUseEnvir.OUTSINGLEBATTLE, matchType);
            }
        }

        public void AddEffectImage(string strAssetID)
        {
        }

        /// <summary>
        /// The base teardown runs first, then both lists are unloaded.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            UnLoadAsset();
        }

        public void UnLoadAsset()
        {
            DoUnLoad(m_listUseInBattle);
            DoUnLoad(m_listFashion);
        }

        /// <summary>
        /// With a city preload tracker, this entity's use of the asset is removed first, and the
        /// asset is unloaded only if no player still uses it. Without a tracker, every listed asset
        /// is unloaded directly. Nothing happens when the global AssetManager or the list is
        /// missing, as before Init.
        /// </summary>
        private void DoUnLoad(List<string> list)
        {
            if (AssetManager.globalAssetManager == null || list == null)
            {
                return;
            }

            int nCount = list.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (cityScenePreLoad != null)
                {
                    cityScenePreLoad.RemoveUseAsset(list[i]);
                    if (!cityScenePreLoad.CheckPlayerAssetInUse(list[i]))
                    {
                        AssetManager.globalAssetManager.UnloadAsset(list[i]);
                    }
                }
                else
                {
                    AssetManager.globalAssetManager.UnloadAsset(list[i]);
                }
            }
        }

        public void AddPreLoadEffect(string strEffectID)
        {

        }

        public void AddProLoadLSModel(string strModelName)
        {

        }



    }
}
