/*
 * Tracks one battle's combat statistics (combo streaks, kills, elapsed time and the highest
 * monster batch) in a ScoreParam that can later be turned into a combo ratio, grade and grade
 * level. Initialized subscribes to hit-combo, fight-start and monster-killed messages and to
 * global battle-end, game-time and kill-batch events; Finalized removes only the global listeners.
 * Each combo hit restarts a countdown that Update runs down; when it expires, the streak is
 * committed to the best combo and the energy thresholds restart. BattleStart clears the stats once
 * per fight, and BattleEnd commits any streak still open.
 */
using GameData;
using libLockstep;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    public class FightScore : Manager
    {
        //分数
        public JudgeParam judgeParam = null;
        public ScoreParam m_paramScore = null;
        private FinalScore  m_finalScore = null;
        private int m_nComboCount = 0;
        private bool m_bInCombo = false;
        /// <summary>
        /// Seconds left before the current streak ends; IncresCombo resets it on every hit.
        /// </summary>
        private float m_fComboOverTime = 0;
		private TimeCounter hitcheckCounter;
		private bool m_bFightStart = false;
        /// <summary>
        /// Set only in team battles by the game-time event. BattleStart uses it as the starting
        /// elapsed time, and BattleEnd resets it to 0.
        /// </summary>
        private float m_fCurCostTimeFromServer;
        public int nChallengeBestRecord = 0;
        /// <summary>
        /// Position in the configured combo-threshold sequence, used together with m_nCheckComboNum
        /// (the next combo count to reach) and m_nAddEnergyValue (filled by ComboNum through ref).
        /// </summary>
        private int m_nIndex;
        private int m_nCheckComboNum = 0;
        private int m_nAddEnergyValue = 0;


        public override bool Initialized()
        {
            RegisterMsg((MsgID)MsgIDEnum.HIT_COMBO, OnHitCombo);
            RegisterMsg((MsgID)MsgIDEnum.FIGHT_START, OnFightStart);
            RegisterMsg<EntityBase>((MsgID)MsgIDEnum.MONSTER_KILLED, OnMonsterKilled);
            Global.Messenger.AddListener(DgMsgID.Battle_End, OnFightOver); //战役结束
            Global.Messenger.AddListener<int>(DgMsgID.Work_Battle_OnGameTime, OnUpdateFightTime);
            Global.Messenger.AddListener<int>(DgMsgID.Monster_Kill_Batch, OnKillMonsBatch);
            m_paramScore = new ScoreParam();
            m_finalScore = new FinalScore();
			hitcheckCounter = new TimeCounter (0);
            m_fCurCostTimeFromServer = 0;

            return true;
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener(DgMsgID.Battle_End, OnFightOver); //战役结束
            Global.Messenger.RemoveListener<int>(DgMsgID.Work_Battle_OnGameTime, OnUpdateFightTime);
            Global.Messenger.RemoveListener<int>(DgMsgID.Monster_Kill_Batch, OnKillMonsBatch);
        }
        private void OnUpdateFightTime(int FightTime)
        {
            // Only team battles accept the server time; elsewhere an error is logged and the
            // previous value is kept.
            if (WorldManager.Instance().IsTeam)
            {
                m_fCurCostTimeFromServer = FightTime;
            }
            else
            {                
                LSLog.LogError("error 非组队副本 重连更新时间");
            }
        }
        public override void Update()
        {
            if (m_bInCombo)
            {
                m_fComboOverTime -= Time.deltaTime;
                if (m_fComboOverTime <= 0)
                {
                    m_bInCombo = false;
                    // Keeps the best streak: a 12-hit streak over a best of 8 raises it to 12,
                    // while a later 5-hit streak leaves 12.
                    if (m_nComboCount > m_paramScore.nCurComboCount)
                    {
                        m_paramScore.nCurComboCount = m_nComboCount;
                    }
                    m_nComboCount = 0;
                    StopCheckAddEnergy();
                    ComboEnd();
                }
            }
            if (m_bFightStart)
            {
                // Time does not accumulate in secret scenes.
                if (!WorldManager.Instance().IsSecretScene())
                    m_paramScore.fCurCostTime += Time.deltaTime;
            }
        }
        void ComboEnd()
        {
            WorldManager.ms_TeamMgr.ClearGroundAttackData();

        }
        public ScoreParam GetScoreParam()
        {
            return m_paramScore;
        }
        public FinalScore GetFinalScore()
        {
            return m_finalScore;
        }
        //战役或者实战开始
        public void OnFightStart()
        {
            // BattleStart runs first, and the energy thresholds then restart from index 0.
            BattleStart();
            StartCheckAddEnergy();
            SetDoEventReturnFlag(false);
        }

        //当前 战役或者实战结束
        private void OnFightOver()
        {
            BattleEnd();
        }    
        //开始
        public void BattleStart()
        {
            // The guard stops repeated start messages from wiping stats mid-battle; only BattleEnd
            // clears the flag again.
            if (!m_bFightStart)
            {
                m_paramScore.ClearData();
                m_paramScore.fCurCostTime = m_fCurCostTimeFromServer;
                m_bFightStart = true;
            }
        }
        //结束时调用
        public void BattleEnd()
        {
            m_bFightStart = false;
            m_fCurCostTimeFromServer = 0;
            // An open streak is committed at once instead of waiting for the countdown in Update.
            if (m_bInCombo)
            {
                m_bInCombo = false;
                if (m_nComboCount > m_paramScore.nCurComboCount)
                {
                    m_paramScore.nCurComboCount = m_nComboCount;
                }
            }
            CaculateFinalScore();
        }
        void OnKillMonsBatch(int nBatch)
        {
            // Keeps the highest batch seen, e.g. batches 3 then 2 leave 3.
            m_paramScore.nCurKillMonsBatch = nBatch >= m_paramScore.nCurKillMonsBatch ? nBatch : m_paramScore.nCurKillMonsBatch;

        }
        public void KillMonster()
        {
            // A kill during an active streak counts toward both combo kills and total kills;
            // KillBoss counts the same way.
            if(m_bInCombo)
            {
                m_paramScore.nComboKillCount++;
            }
            m_paramScore.nAllKillCount++;        
        }
        public void KillBoss()
        {
            if(m_bInCombo)
            {
                m_paramScore.nComboKillCount++;
            }
            m_paramScore.nAllKillCount++;           
        }
        public void IncresCombo()
        {
            // Each hit restarts the countdown from the configured m_nComboOverTime passed through
            // LSDefine.FrameToTime.
            m_fComboOverTime = LSDefine.FrameToTime(GameData.DataLayer.Instance.gameConfigData.m_nComboOverTime.Value);
            m_bInCombo = true;
            m_nComboCount++;
            CheckAddEnergy(m_nComboCount);
        }
        public int GetCurComboCount()
        {
            return m_nComboCount;
        }
        public void CaculateFinalScore()
        {
        }
        public void OnHitCombo()
        {
            IncresCombo();
        }
        public void OnMonsterKilled(EntityBase obj)
        {
            KillMonster();
            SetDoEventReturnFlag(false);
        }
        public void StartCheckAddEnergy()
        {
            m_nIndex = 0;
            m_nCheckComboNum = GameData.DataLayer.Instance.gameConfigData.ComboNum(m_nIndex, ref m_nAddEnergyValue);
        }
        public void CheckAddEnergy(int nCombo)
        {
            // Advances only on an exact match. The count rises by one per hit, so each threshold
            // is met once. If ComboNum(0) gives 10, the tenth hit moves to index 1 and fetches the
            // next threshold.
            if(nCombo == m_nCheckComboNum)
            {
                m_nIndex++;
                m_nCheckComboNum = GameData.DataLayer.Instance.gameConfigData.ComboNum(m_nIndex, ref m_nAddEnergyValue);
            }
        }
        public void StopCheckAddEnergy()
        {
            // A finished streak starts again from the first threshold.
            m_nIndex = 0;
            m_nCheckComboNum = GameData.DataLayer.Instance.gameConfigData.ComboNum(m_nIndex, ref m_nAddEnergyValue);
        }
    }

    public class JudgeParam
    {
        public static float fMaxComboUpTime = 3;
    }

    public class ScoreParam
    {
        /// <summary>
        /// This getter has side effects. When copy info is found for the current group and copy, it
        /// recomputes comboRatio, grade and gradeLevel; otherwise it returns the values as they
        /// stand. comboRatio must be set before GetGrade, because GetGrade reads that field.
        /// </summary>
        public ScoreParam scoreObj
        {
            get
            {
                GameModel.PvmModel pvmModel = GameModel.ModelLayer.Instance.pvmModel;
                GameData.SceneDirInfoData sceneDirInfo = GameData.DataLayer.Instance.sceneDirInfo;
                GameData.sCopyInfo copyInfo;

                sceneDirInfo.GetPvmCopyInfo(pvmModel.m_curGroupId, pvmModel.m_curCopyId, out copyInfo);

                if (copyInfo != null)
                {
                    GameData.sCopyItemTbl copyTbl = copyInfo.copyTbl;

                    comboRatio = ComboRatio();
                    grade = GetGrade(copyTbl.passHits, copyTbl.passTime);
                    gradeLevel = GetGradeLevel(grade);

                }

                return this;
            }
        }
        public int nCurComboCount = 0;
        public int nComboKillCount = 0;
        public int nAllKillCount = 0;
        public int nCurKillMonsBatch = 0;
        public float fCurCostTime = 0;
        public long nChallengeBestRecord = 0;

        public float comboRatio = 0;
        public int grade = 0;
        public int gradeLevel = 0;

        public void ClearData()
        {
            nCurComboCount = 0;
            nComboKillCount = 0;
            nAllKillCount = 0;
            nCurKillMonsBatch = 0;
            fCurCostTime = 0;
            comboRatio = 0;
            grade = 0;
            gradeLevel = 0;
        }
        float ComboRatio()
        {

            // Guards against dividing by zero. For example, 6 combo kills out of 8 gives 0.75.
            if (nComboKillCount == 0 || nAllKillCount == 0)
                return 0;

            float ratio = (float)nComboKillCount / nAllKillCount;

            return ratio;
        }

        /// <summary>
        /// The grade is the sum of the time, combo-ratio and best-combo table scores.
        /// </summary>
        int GetGrade(int passHits, int passTime)
        {
            int sGrade = GetTimeGrade(passTime);
            int aGrade = sGrade;

            sGrade = GetCombRatioGrade(comboRatio);

            aGrade += sGrade;

            aGrade += GetBestCombGrade(passHits);

            return aGrade;
        }

        public int GetGradeLevel(int grade)
        {
            GameData.GameConfigData gameConfig = GameData.DataLayer.Instance.gameConfigData;
            List<GameData.sScoreItem> levels = gameConfig.GetScoreLevels();

            // Takes the first entry whose value the grade reaches, so the table is read from the
            // top down. With no match, the last entry is used; an empty table throws on the index.
            for (int i = 0; i < levels.Count; i++)
            {
                var item = levels[i];
                if (grade >= item.value)
                {
                    return (int)item.ratio;
                }
            }

            var item2 = levels[levels.Count - 1];
            return (int)item2.ratio;
        }

        int GetBestCombGrade(int passHits)
        {
            // Best streak over the copy's pass hits, e.g. 30 of 40 gives 0.75. Float division
            // makes a zero passHits give infinity or NaN instead of throwing.
            float hit = (float)nCurComboCount / passHits;
            GameData.GameConfigData gameConfig = GameData.DataLayer.Instance.gameConfigData;
            List<GameData.sScoreItem> combs = gameConfig.GetScoreCombs();
            for (int i = 0; i < combs.Count; i++)
            {
                var item = combs[i];
                if (hit >= item.ratio)
                {
                    return item.value;
                }
            }

            var item2 = combs[combs.Count - 1];
            return item2.value;
        }

        int GetCombRatioGrade(float ratio)
        {
            GameData.GameConfigData gameConfig = GameData.DataLayer.Instance.gameConfigData;
            // The same combo table scores both the kill ratio here and the best-combo ratio in
            // GetBestCombGrade.
            List<GameData.sScoreItem> combs = gameConfig.GetScoreCombs();
            for (int i = 0; i < combs.Count; i++)
            {
                var item = combs[i];
                if (ratio >= item.ratio)
                {
                    return item.value;
                }
            }

            var item2 = combs[combs.Count - 1];
            return item2.value;
        }

        int GetTimeGrade(int passTime)
        {
            // Elapsed time over the pass time, where lower is better: 90 of 120 gives 0.75 and
            // takes the first entry whose ratio is at least that.
            float time = (float)fCurCostTime / passTime;
            
            GameData.GameConfigData gameConfig = GameData.DataLayer.Instance.gameConfigData;
            List<GameData.sScoreItem> times = gameConfig.GetScoreTimes();
            for (int i = 0; i < times.Count; i++)
            {
                var item = times[i];
                if (time <= item.ratio)
                {
                    return item.value;
                }
            }

            var item2 = times[times.Count - 1];
            return item2.value;
        }

        public void AddCostTime(float fTimeAdd)
        {
            fCurCostTime += fTimeAdd;
        }
    }

    public class FinalScore
    {
        public int score
        {
            // The total is the sum of the three part scores.
            get { return nCostTimeScore + nComboKillRateScore + nMaxComboScore; }
        }
        public int nCostTimeScore = 0;
        public int nComboKillRateScore = 0;
        public int nMaxComboScore = 0;
    }
}
