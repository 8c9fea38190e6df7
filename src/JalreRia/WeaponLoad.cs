/*
 * Collects weapon asset ids for an AvatarComp, loads them, and tells the avatar once all of them
 * have loaded. Template data adds ids through the IPreLoad methods, of which only the asset and
 * audio adders store anything. AcitvePreLoad starts the loads and each successful callback raises
 * the count. CheckFinish then resets the counters, calls PreLoadWeaponOK and clears the list.
 */
namespace JalreRia
{
    using System.Collections.Generic;
    using AbstractVisual;
    using UnityEngine;

    public class WeaponLoad : IPreLoad 
    {
        int m_nAssetCount = 0;
        int m_nTotalCount = 0;
        AvatarComp m_avatarComp;
        private List<string> m_listWeaponRes = null;
        AssetManager m_maAsset;
        public WeaponLoad(AvatarComp comp)
        {
            m_avatarComp = comp;
            m_listWeaponRes = new List<string>();
            m_maAsset = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
        }

        public virtual void AddPreLoadAsset(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID))
            {
                return;
            }

            // Duplicates are dropped so each id is loaded once.
            if (m_listWeaponRes.Contains(strAssetID))
            {
                return;
            }

            m_listWeaponRes.Add(strAssetID);
        }

        public virtual void AddToGlobalTplAssetId(int templateID, int eUseEnvir, int matchType, bool isWatchEntity)
        {
            LSVisualhelper.Instance.AddPreloadParam(templateID, eUseEnvir, matchType, isWatchEntity, m_listWeaponRes);
        }

        public virtual void AddPreLoadAssets(List<string> strAssetIDs)
        {
            m_listWeaponRes.AddRange(strAssetIDs);
        }

        public virtual void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {
        }

        public virtual void AddPreLoadEffect(string strEffectID)
        {
        }

        public virtual void AddPreLoadBehaviorTree(string treeName)
        {
        }

        public void AddPreLoadCommander(int nCommanderID)
        {
        }

        /// <summary>
        /// Audio ids go into the same list as weapon assets.
        /// </summary>
        public virtual void AddPreLoadAudio(string strAudioID)
        {
            AddPreLoadAsset(strAudioID);
        }

        public virtual void AddProLoadLSModel(string strModelName)
        {
        }

        public virtual void AddEffectImage(string strAssetID)
        {
        }

        /// <summary>
        /// With an empty list no load starts and no callback arrives, so this call never reaches
        /// CheckFinish.
        /// </summary>
        public void AcitvePreLoad()
        {
            m_nTotalCount = m_listWeaponRes.Count;

            for (int i = 0; i < m_nTotalCount; i++)
            {
                m_maAsset.LoadAssetObject(m_listWeaponRes[i], OnLoadCallBack);
            }
        }

        public void OnLoadCallBack(string strAssetID, Object obj)
        {
            //资源出问题了，不认为加载完成
            if (obj == null)
            {
                return;
            }
            m_nAssetCount++;
            CheckFinish();
        }

        public void CheckFinish()
        {
            // Example: three ids queued and three successful callbacks bring the count to 3, so
            // completion fires. If one load fails, the count stops at 2 and completion does not
            // fire.
            if (m_nAssetCount >= m_nTotalCount)
            {
                m_nAssetCount = 0;
                m_nTotalCount = 0;
                if (m_avatarComp != null)
                    m_avatarComp.PreLoadWeaponOK();
                m_listWeaponRes.Clear();
            }
        }

        public void Update()
        {

        }

        /// <summary>
        /// Unloads only the ids still in the list; once CheckFinish has cleared it, there is
        /// nothing left to release.
        /// </summary>
        public void UnLoad()
        {
            int nCount = m_listWeaponRes.Count;
            for (int i = 0; i < nCount; i++)
            {
                m_maAsset.UnloadAsset(m_listWeaponRes[i]);
            }
            m_listWeaponRes.Clear();
        }
    }
}
