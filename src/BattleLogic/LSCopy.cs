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
            if (game.BattleSeedData != null)
            {
                CurScene.SceneID = game.BattleSeedData.firstStageID;
            }
            if (CurScene.SceneVisual != null)
            {
                // The scene visual plays the music of the part in progress.
                CurScene.SceneVisual.SetPartInfo(DataLayer.Instance.sceneConfigData.GetPartInfo(CurScene.SceneID, CurScene.CurPartID));
            }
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
    /// made for it, and its local message pipe. Once the game has started it makes the monsters
    /// of each batch of the stage data (the batches of a part in their order, then the next
    /// part); when the last batch of the last part is cleared the battle is won.
    /// </summary>
    public class LSScene : IMsgPipe
    {
        private readonly LSGame m_game;
        public int SceneID;
        /// <summary>The part (screen) of the stage in progress.</summary>
        public int CurPartID = 1;
        /// <summary>How many batches of the current part have come (1 for the first).</summary>
        public int CurBatchID = 1;
        private readonly List<LSEntity> m_listBatchMonster = new List<LSEntity>();
        private bool m_bBatchSpawned = false;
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
            m_bBatchSpawned = false;
        }

        /// <summary>The batches of the current part, in their order (none when the part has no data).</summary>
        private List<StageBatch> GetPartBatches(int nPartID)
        {
            List<StageBatch> list = new List<StageBatch>();
            PartInfo part = DataLayer.Instance.sceneConfigData.GetPartInfo(SceneID, nPartID);
            if (part == null)
            {
                return list;
            }
            List<int> keys = new List<int>(part.dictStageBatch.Keys);
            keys.Sort();
            for (int i = 0; i < keys.Count; i++)
            {
                list.Add(part.dictStageBatch[keys[i]]);
            }
            return list;
        }

        /// <summary>Makes the monsters of the current batch in the logic world.</summary>
        private void SpawnBatch(StageBatch batch)
        {
            m_bBatchSpawned = true;
            m_listBatchMonster.Clear();
            List<int> keys = new List<int>(batch.dictEntityInfo.Keys);
            keys.Sort();
            for (int i = 0; i < keys.Count; i++)
            {
                ObjInfo info = batch.dictEntityInfo[keys[i]];
                LSEntity monster = new LSEntity();
                monster.TemplateID = info.nTemplateID;
                // The StageObj row's kind: a boss row makes the boss, whose fall ends the battle.
                StageObjRow row = info as StageObjRow;
                monster.Attribute.IsBoss = row != null && row.nKind == SceneConfigData.ObjBoss;
                monster.Kind = (int)(monster.Attribute.IsBoss ? EntiBundleTypeTable.EntityType.EntityType_Boss : EntiBundleTypeTable.EntityType.EntityType_Monster);
                monster.IsMonster = true;
                monster.Camp = (int)info.eMyCamp;
                monster.Transform.Pos = info.vecPos;
                monster.Transform.FaceRight = info.bFaceRight;
                HeroTplData tpl = DataLayer.Instance.entityTempData.GetEntityTempByID(info.nTemplateID) as HeroTplData;
                monster.Attribute.MaxHp = tpl != null ? tpl.lMaxLife : 1;
                monster.Attribute.CurHp = monster.Attribute.MaxHp;
                // Attack, defence and normal attack of the template, with which its AI fights.
                List<int> skills;
                if (tpl != null)
                {
                    monster.Attribute.SetAttr(AttrID.Attr_NormalAttack, tpl.nNormalAttack);
                    monster.Attribute.SetAttr(AttrID.Attr_NormalDefence, tpl.nNormalDefence);
                    if (tpl.dicListSkill.TryGetValue(0, out skills) && skills.Count > 0)
                        monster.LsSkill.SetSkillByKey(InputKeyDefine.Key_Normal, skills[0]);
                }
                m_game.Main_EntityWorld.AddEntity(monster);
                if (info.bNeedKilled)
                {
                    m_listBatchMonster.Add(monster);
                }
            }
            LSLog.Log("LSScene: stage " + SceneID + " part " + CurPartID + " batch " + CurBatchID + ": " + keys.Count + " monsters");
        }

        private bool IsBatchCleared()
        {
            for (int i = 0; i < m_listBatchMonster.Count; i++)
            {
                if (m_listBatchMonster[i].Attribute.IsAlive)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Spawns the batch in progress once the game runs and the scene is loaded; a cleared batch gives way to the next
        /// one, the last batch of a part to the first of the next part, and the last of all ends
        /// the battle with a win.
        /// </summary>
        private void UpdateBatch()
        {
            if (!m_game.IsStarted || !m_game.IsLoadFinished || m_game.gameResult != LSGame.GameOverResult.None || m_game.Main_EntityWorld == null)
            {
                return;
            }
            // The batch in progress is checked each frame; the part's batches are read only when
            // one is to be spawned or has been cleared.
            if (m_bBatchSpawned && !IsBatchCleared())
            {
                return;
            }
            List<StageBatch> batches = GetPartBatches(CurPartID);
            if (!m_bBatchSpawned)
            {
                if (CurBatchID - 1 < batches.Count)
                {
                    SpawnBatch(batches[CurBatchID - 1]);
                }
                return;
            }
            if (CurBatchID < batches.Count)
            {
                NextBatch();
            }
            else if (GetPartBatches(CurPartID + 1).Count > 0)
            {
                CurPartID++;
                CurBatchID = 1;
                m_bBatchSpawned = false;
            }
            else
            {
                LSLog.Log("LSScene: stage " + SceneID + " cleared");
                m_game.GameOver(LSGame.GameOverResult.Win);
            }
        }

        public void UpdateLockstep()
        {
            UpdateBatch();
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
