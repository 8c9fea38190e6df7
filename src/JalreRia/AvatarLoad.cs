/*
 * Tracks avatar asset IDs through three lists: requested, loading and loaded. Single adds are
 * checked against all three lists, so an ID is never requested twice. AcitvePreLoad moves the
 * requested IDs into loading and asks the AssetManager to load only the new ones. Each load
 * callback is counted in CheckFinish; when the count reaches the total, loading moves into loaded.
 * If UnLoad has not run, the enter-stage message then goes to every buddy of each player team and
 * to characters through the entity manager. If UnLoad has run, the loaded IDs are merged into the
 * current copy's AvatarLoad instead. Init must run first because it fetches the asset manager and
 * effect data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
	public class AvatarLoad : GameComponent,IPreLoad
	{
		private List<string> m_needPreLoadAvatarRes = new List<string>();
		private List<string> m_loadingAvatarRes = new List<string>();
		private List<string> m_loadedAvaarRes = new List<string>(); //已加载的资源，场景加载的中 在重新加载

		private GameData.Effectdata m_dataEffect = null;

		private AssetManager m_maAsset = null;
		
		private int m_nTotalCount = 0;
		private int m_nAssetCount = 0; 

		private bool m_bDestroyed = false;

		public void AddPreLoadAsset(string strAssetID)
		{
			if(m_needPreLoadAvatarRes.Contains(strAssetID))
				return;

			if(m_loadingAvatarRes.Contains(strAssetID))
				return;
			
            if(m_loadedAvaarRes.Contains(strAssetID))
                return;
            
            // Null, empty and "0" are rejected only after the Contains checks; those checks accept
            // a null ID without error.
            if(string.IsNullOrEmpty(strAssetID) || strAssetID.Equals("0"))	//(""),("0")
				return;
 
			m_needPreLoadAvatarRes.Add(strAssetID);
		}

        public virtual void AddToGlobalTplAssetId(int templateID,int eUseEnvir,int matchType,bool isWatchEntity)
        {
            LSSingleton<AbstractVisual.LSVisualhelper>.Instance.AddPreloadParam(templateID, eUseEnvir, matchType, isWatchEntity, m_needPreLoadAvatarRes);
		}

        /// <summary>
        /// Unlike the single-ID add, this appends without any duplicate or empty check.
        /// </summary>
        public virtual void AddPreLoadAssets(List<string> strAssetIDs)
		{
			m_needPreLoadAvatarRes.AddRange(strAssetIDs);
		}

		public virtual void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
		{
		}
		
		public void AddPreLoadEffect(string strEffectID)
		{
			string strAssetID = m_dataEffect.GetAssetIDByEffID(strEffectID);
			AddPreLoadAsset(strAssetID);
		}
		
		public virtual void AddPreLoadAudio(string strAudioID)
		{
			AddPreLoadAsset(strAudioID);
		}
		
		public void AddPreLoadCommander(int nCommanderID)
		{
			
		}

		public void AddProLoadLSModel(string strModelName)
		{

		}

		public virtual  void AddEffectImage(string strAssetID)
		{

		}
		//拉取预加载的BT树
		public virtual void AddPreLoadBehaviorTree(string treeName)
		{
			
		}

		public void AcitvePreLoad()
		{
			if (m_bDestroyed) return;
			
			// The total counts IDs still loading plus the new ones, but loads are started only for
			// the new ones. Example: 2 loading and 3 requested gives total 5 and nRestCount 2, so
			// the loop below starts loads for indices 2 to 4.
			m_nTotalCount = m_needPreLoadAvatarRes.Count+m_loadingAvatarRes.Count;
			int nRestCount = m_loadingAvatarRes.Count;

			for(int i = 0; i < m_needPreLoadAvatarRes.Count; i++)
			{
				m_loadingAvatarRes.Add(m_needPreLoadAvatarRes[i]);
			}
					
			m_needPreLoadAvatarRes.Clear();
            // With nothing to load, CheckFinish is called directly: the count becomes 1, which is
            // at least the zero total, so the finish path still runs.
            if(m_nTotalCount == 0)
            {
                CheckFinish();
                return;
            }

			for(int i = nRestCount; i < m_nTotalCount; i++)
			{
				m_maAsset.LoadAssetObject(m_loadingAvatarRes[i], OnLoadCallBack);
			}
		}
		
		public bool IsLoading()
		{
		    return (m_loadingAvatarRes.Count != 0);
		}
		
		public void OnLoadCallBack(string strAssetID,UnityEngine.Object obj)
		{
			CheckFinish();			
		}

		/// <summary>
		/// Each given ID is removed from the requested list and recorded as loaded, unless it is
		/// currently loading or already recorded.
		/// </summary>
		public void MergeLoadedAvatar(List<string> _loadedRes)
		{
		    int nTotalCount = _loadedRes.Count;

		    for (int i = 0; i < nTotalCount; ++i)
		    {
		        if (m_needPreLoadAvatarRes.Contains(_loadedRes[i]))
		        {
		            m_needPreLoadAvatarRes.Remove(_loadedRes[i]);
		        }

				if (m_loadingAvatarRes.Contains(_loadedRes[i]))
				continue;

				if (m_loadedAvaarRes.Contains(_loadedRes[i]))
				continue;

				m_loadedAvaarRes.Add(_loadedRes[i]);
            }
		}
		
		public void CheckFinish()
		{
			m_nAssetCount++;
			
			// One increment per call, whether from a load callback or the empty case; finishing
			// takes as many calls as m_nTotalCount.
			if(m_nAssetCount >= m_nTotalCount)
			{
				m_nAssetCount = 0;
				m_nTotalCount = 0;

				int nCount = m_loadingAvatarRes.Count;

				for(int i = 0; i < nCount; i++)
				{
					m_loadedAvaarRes.Add(m_loadingAvatarRes[i]);
				}

				m_loadingAvatarRes.Clear();	

				// m_bDestroyed is set by UnLoad. A load that completes afterwards hands its loaded
				// IDs to the current copy's AvatarLoad rather than notifying entities.
				if (m_bDestroyed)
				{
					// 当删除后，如果有场景的管理器存在则添加。（超级场景切换，先删除，再新建）
					WorldManager.Instance().GetCurCopy().cAvatarLoad.MergeLoadedAvatar(m_loadedAvaarRes);
				}
				else
				{
                    TeamCollection team = WorldManager.Instance().GetCurCopy().GetComponent<TeamCollection>();
                    if (team != null)
                    {
						foreach (var comTeam in team.GetPlayerTeamList())
						{
							List<EntityBase> buddyList = comTeam.GetBuddyList();
							for (int i = 0, icnt = buddyList.Count; i < icnt; ++i)
							{
								buddyList[i].ProcessMsg((int) MSG.MSG_TP_ENTER_STAGE_CPP, MsgDispatchDir.DIR_DOWN);
							}
						}
                    }

                    WorldManager.Instance().GetCurEntityMgr().PatchMsgToChar((int) MSG.MSG_TP_ENTER_STAGE_CPP);
				}
			}
		}
		
		/// <summary>
		/// Releases every loaded asset and drops pending requests but keeps the loading list, so
		/// in-flight callbacks can still finish through CheckFinish. Afterwards AcitvePreLoad
		/// returns immediately.
		/// </summary>
		public void UnLoad(bool bDo=false)
		{
			int nCount = m_loadedAvaarRes.Count;

			for(int i = 0; i < nCount; i++)
			{
				m_maAsset.UnloadAsset(m_loadedAvaarRes[i]);
			}
			
			m_loadedAvaarRes.Clear();
			
			m_needPreLoadAvatarRes.Clear();

			m_bDestroyed = true;
			m_maAsset = null;
			m_dataEffect = null;
		}
		
		public override void Init(object obj)
		{
			base.Init(obj);
			
			m_maAsset = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
			m_dataEffect = GameData.DataLayer.Instance.effectData;
		}
	}
}
