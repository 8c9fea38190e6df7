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
        /// Starts loading a scene: queues the assets of the seed's heroes and of the first
        /// stage's monsters, counts the instances it needs, prepares the scene load and starts
        /// loading the collected assets.
        /// </summary>
        public virtual void StartSceneLoad(int nSceneID)
        {
            m_nSceneID = nSceneID;
            m_bSceneLoaded = false;
            if (game != null && game.BattleSeedData != null)
            {
                LSBattleSeedData seed = game.BattleSeedData;
                for (int i = 0; i < seed.listPlayerSeeds.Count; i++)
                {
                    for (int j = 0; j < seed.listPlayerSeeds[i].lstHeros.Count; j++)
                    {
                        EntityTplData tpl = DataLayer.Instance.entityTempData.GetEntityTempByID(seed.listPlayerSeeds[i].lstHeros[j].templateID);
                        if (tpl != null)
                        {
                            tpl.PreLoad(this, eUseEnvir.VisualBattle, game.GameModel.matchType);
                        }
                    }
                }
                DataLayer.Instance.sceneConfigData.PreLoad(seed.firstStageID, 1, this, eUseEnvir.VisualBattle, game.GameModel.matchType);
            }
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
