/*
 * Preloads city weapon assets for a CityAvatarComp. Asset IDs collect in one list, with duplicates
 * and empty IDs skipped on single adds. AcitvePreLoad asks the AssetManager to load each one. Each
 * callback is counted, and a non-null result is registered with the city scene preload. When the
 * count reaches the total, the avatar component is told PreLoadWeaponOK and the list is cleared.
 * The effect, commander, behavior-tree, model and image add methods do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
	public class PreloadCityWeapon : IPreLoad
	{
		private CityAvatarComp m_avatarComp = null;
		private CityScenePreLoad cityScenePreLoad
		{
			get
			{
				return WorldManager.Instance().m_CityGame.CityScenePreLoad;
			}
		}
		private AssetManager m_maAsset = null;
		
		private int m_nAssetCount = 0;
		private int m_nTotalCount = 0;
		
		private List<string> m_listWeaponRes = null;
		
		public PreloadCityWeapon(CityAvatarComp comp)
		{
			m_avatarComp = comp;
			
			m_listWeaponRes = new List<string>();
			
			m_maAsset = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
		}
		
		public virtual void AddPreLoadAsset(string strAssetID)
		{
			if(string.IsNullOrEmpty(strAssetID))
				return;
			
			if(m_listWeaponRes.Contains(strAssetID))
				return;

            m_listWeaponRes.Add(strAssetID);
		}

        public virtual void AddToGlobalTplAssetId(int templateID,int eUseEnvir,int matchType,bool isWatchEntity)
        {
            LSSingleton<AbstractVisual.LSVisualhelper>.Instance.AddPreloadParam(templateID, eUseEnvir, matchType, isWatchEntity, m_listWeaponRes);
		}
		
		public virtual void AddPreLoadAssets(List<string> strAssetIDs)
		{
			// Appends without the duplicate and empty checks of the single add.
			m_listWeaponRes.AddRange(strAssetIDs);
		}

		public virtual void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
		{
		}
		
		public virtual void AddPreLoadEffect(string strEffectID)
		{
		}
		
		public void AddPreLoadCommander(int nCommanderID)
		{
			
		}
		
		public virtual void AddPreLoadAudio(string strAudioID)
		{
			AddPreLoadAsset(strAudioID);
		}
		//拉取预加载的BT树
		public virtual void AddPreLoadBehaviorTree(string treeName)
		{
			
		}

		public virtual void AddProLoadLSModel(string strModelName)
		{

		}

		public virtual  void AddEffectImage(string strAssetID)
		{

		}

		public void AcitvePreLoad()
		{
			// With an empty list no load and no callback happen, so PreLoadWeaponOK is not reached
			// from here.
			m_nTotalCount = m_listWeaponRes.Count;
			
			for(int i = 0; i < m_nTotalCount; i++)
			{
				m_maAsset.LoadAssetObject(m_listWeaponRes[i], OnLoadCallBack);
			}
		}
		
		public void OnLoadCallBack(string strAssetID,UnityEngine.Object obj)
		{
			m_nAssetCount++;
			// CheckFinish runs before registration, so for the last asset PreLoadWeaponOK is
			// called before its AddUseAsset.
			CheckFinish();
            
            if(obj != null)
            {
                cityScenePreLoad.AddUseAsset(strAssetID);
            }
		}
		
		public void CheckFinish()
		{
			if(m_nAssetCount >= m_nTotalCount)
			{
				m_nAssetCount = 0;
				m_nTotalCount = 0;
				
				if(m_avatarComp != null)
					m_avatarComp.PreLoadWeaponOK();
				
				// Cleared once done, so a later UnLoad only releases IDs added since.
				m_listWeaponRes.Clear();	
			}
		}
		
		public void Update()
		{
			
		}
		
		public void UnLoad()
		{
			int nCount = m_listWeaponRes.Count;
			
			for(int i = 0; i < nCount; i++)
			{
				m_maAsset.UnloadAsset(m_listWeaponRes[i]);
			}
			
			m_listWeaponRes.Clear();
		}
	}
}
