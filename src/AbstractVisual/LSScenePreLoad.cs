using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Loads a battle scene and the common assets of its copy.</summary>
    public class LSScenePreLoad : LSPreload
    {
        protected bool m_bSceneLoaded = false;
        protected bool m_bUILoaded = false;
        protected int m_nCopyID = 0;

        /// <summary>Raised once both the scene and the loading UI are ready.</summary>
        public System.Action OnLoadFinished;

        public LSScenePreLoad()
        {
        }

        public LSScenePreLoad(LSGame _game)
        {
            game = _game;
        }

        protected int m_nSceneID = 0;

        public int SceneID
        {
            get { return m_nSceneID; }
        }

        /// <summary>
        /// Starts loading a scene: counts the instances it needs, prepares the scene load and
        /// starts loading the collected assets.
        /// </summary>
        public virtual void StartSceneLoad(int nSceneID)
        {
            m_nSceneID = nSceneID;
            m_bSceneLoaded = false;
            GetPreloadInstanceNum(nSceneID);
            OnScenePreLoad(nSceneID);
            AcitvePreLoad();
        }

        protected virtual void GetPreloadInstanceNum(int sceneID)
        {
        }

        public virtual void OnScenePreLoad(int nSceneID)
        {
        }

        public virtual void ClearMonsterData()
        {
        }

        public virtual void UnloadScene(bool bSceneOnly = true) { }
        public virtual void LoadSceneCommonAsset(int nCopyID)
        {
            m_nCopyID = nCopyID;
        }
    }
}
