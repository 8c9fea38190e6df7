using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>The copy (dungeon) a battle runs in; it holds the active scene.</summary>
    public class LSCopy
    {
        private readonly LSGame m_game;
        public int CopyID;
        public LSScene CurScene;

        public LSCopy(LSGame game, int copyID)
        {
            m_game = game;
            CopyID = copyID;
            CurScene = new LSScene(game);
        }

        public CopyAndSceneType GetCopyType()
        {
            return m_game.seedType;
        }

        public void UpdateLockstep()
        {
            if (CurScene != null)
            {
                CurScene.UpdateLockstep();
            }
        }

        public void Destroy()
        {
            if (CurScene != null)
            {
                CurScene.Destroy();
                CurScene = null;
            }
        }
    }

    /// <summary>
    /// One scene of a copy: the monster batch in progress, the scene visual the class factory
    /// made for it, and its local message pipe.
    /// </summary>
    public class LSScene : IMsgPipe
    {
        private readonly LSGame m_game;
        public int SceneID;
        public int CurBatchID = 1;
        public AbstractVisual.LSSceneVisual SceneVisual;
        public AbstractVisual.LSSceneAnimator SceneAnimator;

        public LSScene(LSGame game)
        {
            m_game = game;
            if (AbstractVisual.LSClassFactory.Instance != null)
            {
                SceneVisual = AbstractVisual.LSClassFactory.Instance.CreateClass<AbstractVisual.LSSceneVisual>(game);
            }
        }

        /// <summary>Moves on to the next monster batch.</summary>
        public void NextBatch()
        {
            CurBatchID++;
        }

        public void UpdateLockstep()
        {
            if (SceneAnimator != null)
            {
                SceneAnimator.UpdateLockstep();
            }
        }

        public override void Destroy()
        {
            if (SceneVisual != null)
            {
                SceneVisual.Destroy();
                SceneVisual = null;
            }
            base.Destroy();
        }
    }
}
