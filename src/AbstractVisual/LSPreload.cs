/*
 * Keeps a de-duplicated list of the asset ids an entity needs and provides the IPreLoad add
 * methods that fill it. The plain asset adds, DoDelAsset, GetCurUseAsset and UnLoadAsset are the
 * only members that touch the list. The effect, audio, commander, model, behaviour tree and global
 * template adds do nothing here. The loading steps (AcitvePreLoad, CheckFinished) are empty and
 * PreLoadOK reports false, so a caller waiting on it sees the load as unfinished unless a subclass
 * overrides it.
 */
using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Collects the assets an entity needs and loads them before it enters the battle.</summary>
    public class LSPreload : LSVisualComponent, IPreLoad
    {
        /// <summary>Template of the entity being preloaded.</summary>
        protected EntityTplData m_tplData = null;
        /// <summary>Where the entity is used (battle, town...), which decides the asset set.</summary>
        protected eUseEnvir m_eEnvir;

        public virtual void PreLoadByOther(int nTplID, Callback<int> callBackLoad)
        {
        }

        public virtual void AcitvePreLoad()
        {
        }

        public virtual void AddPreLoadBehaviorTree(string treeName)
        {
        }

        public virtual void CheckFinished()
        {
        }

        public virtual bool PreLoadOK()
        {
            return false;
        }

        /// <summary>Asset ids collected for loading, each once.</summary>
        protected readonly List<string> m_listPreLoadAsset = new List<string>();

        public virtual void AddPreLoadAsset(string strAssetID)
        {
            // Null and empty ids are skipped and repeats are dropped: adding a, b, a leaves two
            // entries. Contains scans the whole list, so each add costs time linear in its size.
            if (!string.IsNullOrEmpty(strAssetID) && !m_listPreLoadAsset.Contains(strAssetID))
            {
                m_listPreLoadAsset.Add(strAssetID);
            }
        }

        public virtual void AddToGlobalTplAssetId(int templateID, int useEnvir, int matchType, bool isWatchEntity)
        {
        }

        public virtual void AddPreLoadAssets(List<string> strAssetIDs)
        {
            // A null list is ignored; null or empty entries inside it are filtered out by the
            // single-id add.
            if (strAssetIDs == null)
            {
                return;
            }
            for (int i = 0; i < strAssetIDs.Count; i++)
            {
                AddPreLoadAsset(strAssetIDs[i]);
            }
        }

        public virtual void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {
            // The pool name is ignored here, and the id joins the same list as the one-argument
            // add.
            AddPreLoadAsset(strAssetID);
        }

        public virtual void AddPreLoadAudio(string strAudioID)
        {
        }

        public virtual void AddPreLoadEffect(string strEffectID)
        {
        }

        public virtual void AddPreLoadCommander(int nCommanderID)
        {
        }

        public virtual void AddProLoadLSModel(string strModelName)
        {
        }

        public virtual void AddEffectImage(string strAssetID)
        {
        }

        /// <summary>Forgets every collected asset except the given ones.</summary>
        public virtual void DoDelAsset(List<string> except)
        {
            // With a null except list every id is removed. Otherwise only the ids found in except
            // stay: list a, b, c with except b leaves just b.
            m_listPreLoadAsset.RemoveAll(id => except == null || !except.Contains(id));
        }

        public virtual List<string> GetCurUseAsset()
        {
            // Returns a copy, so callers may change it without affecting the collected list.
            return new List<string>(m_listPreLoadAsset);
        }

        public virtual void UnLoadAsset()
        {
            // Only forgets the ids; this base releases no loaded asset.
            m_listPreLoadAsset.Clear();
        }
    }
}
