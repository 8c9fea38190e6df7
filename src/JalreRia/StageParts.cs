using BattleLogic;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Assets the stage keeps across its scenes: the shared effect-texture dependency bundle a
    /// scene preload loads once and the next scenes reuse; unloading clears it.
    /// </summary>
    public class StageLoad
    {
        private readonly object m_owner;
        private AssetBundle m_bundleEffTextDeps;

        public StageLoad(object owner)
        {
            m_owner = owner;
        }

        public AssetBundle GetEffTextDepsBundle()
        {
            return m_bundleEffTextDeps;
        }

        public void SetEffTextDepsBundle(AssetBundle bundle)
        {
            m_bundleEffTextDeps = bundle;
        }

        /// <summary>Frees the engine assets nothing uses any more.</summary>
        public void DoClearUnUse()
        {
            Resources.UnloadUnusedAssets();
        }

        /// <summary>Unloads the kept bundle (bAll: with the assets made from it).</summary>
        public void UnLoad(bool bAll)
        {
            if (m_bundleEffTextDeps != null)
            {
                m_bundleEffTextDeps.Unload(bAll);
                m_bundleEffTextDeps = null;
            }
        }

        public void Finalized()
        {
            UnLoad(true);
        }
    }

    /// <summary>
    /// Record of the running battle for the stage (damage, deaths, kills, swaps): it follows the
    /// current lockstep game's record and keeps the last one after the battle ends, for the
    /// result screens.
    /// </summary>
    public class MatchFightRecord : Manager
    {
        private LSMatchFightRecord m_record;

        public LSMatchFightRecord Record
        {
            get { return m_record; }
        }

        public override bool Initialized()
        {
            m_record = null;
            return true;
        }

        public override void Update()
        {
            LSGame game = WorldManager.Instance().CurLSGame;
            if (game != null && game.Main_EntityWorld != null)
                m_record = game.Main_EntityWorld.MatchFightRecord;
        }

        public override void Finalized()
        {
            m_record = null;
        }
    }
}
