/*
 * Holds quiz state for one round: a question bank rebuilt from each ANSWER_QUESTION_INFO server
 * response, plus the question count and time limit that come with it. Reward strings, keyed by
 * number of correct answers, are read once from the answer-reward table when the model
 * initializes. Initialize loads the rewards before it subscribes to the response, and Finalized
 * unsubscribes. Lookups by question id or correct count return null and log an error when the key
 * is missing.
 */
using System;
using System.Collections.Generic;

using Tableload;
using UnityEngine;
using GameData;
using Object = UnityEngine.Object;
using UEGUI;

namespace GameModel
{
    /// <summary>
    /// Client-side form of one server question, with the four option texts keyed by AnswerOption
    /// instead of by list position.
    /// </summary>
    public class QuestionInfoS2C
    {
        public int id;
        public string question;
        public Dictionary<AnswerOption,string> answerOptionDict = new Dictionary<AnswerOption, string>();

        /// <summary>
        /// Stays None until ParseQuestionInfo casts the server's integer answer into the enum.
        /// </summary>
        public AnswerOption correctOption = AnswerOption.None;
    }

    public class AnswerData : ModelData
    {
        //题目个数
        private int number;
        //时间
        private int time;

        public bool isRedPoint = false;

        private string allCorrectReward;

        //题库存储
        private Dictionary<int, QuestionInfoS2C> questionBankDict = new Dictionary<int, QuestionInfoS2C>();

        //对应正确题目奖励
        private Dictionary<int, string> rewardDict = new Dictionary<int, string>();

        /// <summary>
        /// Rewards are loaded from the table before the listener is added, so reward lookups work
        /// as soon as questions can arrive.
        /// </summary>
        public override bool Initialize()
        {
            ParseReward();
            Global.Messenger.AddListener<protocol.C2SAnswerQuestionResponse>(DgMsgID.ANSWER_QUESTION_INFO, ParseQuestionInfo);
            return base.Initialize();
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener<protocol.C2SAnswerQuestionResponse>(DgMsgID.ANSWER_QUESTION_INFO, ParseQuestionInfo);
            base.Finalized();
        }

        /// <summary>
        /// rewardDict and allCorrectReward are kept because ParseReward sets the source table to
        /// null, so they could not be rebuilt after a clear.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            number = 0;
            time = 0;
            questionBankDict.Clear();
        }

        private void ParseQuestionInfo(protocol.C2SAnswerQuestionResponse res)
        {
            // Count and time are stored before the empty-list check, so they stay set even when
            // the bank ends up empty.
            number = res.answer_num;
            time = res.answer_time;
            // Each response replaces the whole bank rather than merging into it.
            questionBankDict.Clear();

            if (res.questions == null || res.questions.Count == 0)
            {
                LSLog.LogError("Error ： 仙坊题目数量为空 ");
                return;
            }
            for (int i = 0; i < res.questions.Count; i++)
            {
                protocol.QuestionInfo questionInfo = res.questions[i];
                QuestionInfoS2C questionInfoTmp = new QuestionInfoS2C();
                questionInfoTmp.id = questionInfo.id;
                questionInfoTmp.question = questionInfo.question;
                questionInfoTmp.correctOption = (AnswerOption)questionInfo.answer;
                // Options are read by index 0 to 3, so every question must carry at least four
                // options. Dictionary.Add also throws if two questions share an id.
                questionInfoTmp.answerOptionDict.Add(AnswerOption.A, questionInfo.options[0]);
                questionInfoTmp.answerOptionDict.Add(AnswerOption.B, questionInfo.options[1]);
                questionInfoTmp.answerOptionDict.Add(AnswerOption.C, questionInfo.options[2]);
                questionInfoTmp.answerOptionDict.Add(AnswerOption.D, questionInfo.options[3]);

                questionBankDict.Add(questionInfoTmp.id, questionInfoTmp);
            }
        }

        private void ParseReward()
        {
            rewardDict.Clear();
            foreach (KeyValuePair<int, StrucCTblAnswerReward> rd in tablemgr.Instance.g_oTblAnswerReward.m_hTblAnswerReward)
            {
                // The row with id 10000 is held apart as the all-correct reward, and every other
                // row is keyed by its id for GetRewardByCorrectNum.
                if(rd.Value.m_nid == 10000)
                {
                    allCorrectReward = rd.Value.m_strreward;
                    continue;
                }

                rewardDict.Add(rd.Value.m_nid, rd.Value.m_strreward);
            }
            // The table's dictionary is dropped after copying, so from here on rewards exist only
            // in this model.
            tablemgr.Instance.g_oTblAnswerReward.m_hTblAnswerReward = null;
            
        }

        /// <summary>
        /// For example, num 3 returns the items parsed from the reward string of table row 3. A
        /// count with no row gives null.
        /// </summary>
        public List<ItemData>  GetRewardByCorrectNum(int num)
        {
            if (rewardDict.ContainsKey(num))
            {
                return RewardData.GetListItems(rewardDict[num]);
            }
            else
            {
                LSLog.LogError("Error : AnswerData Not Find Reward By CorrectNum " + num);
                return null;
            }
        }

        public List<ItemData> GetAllCorrectReward()
        {
            return RewardData.GetListItems(allCorrectReward);
        }


        public QuestionInfoS2C GetQuestionInfoById(int id)
        {
            if (questionBankDict.ContainsKey(id))
            {
                return questionBankDict[id];
            }
            else
            {
                LSLog.LogError("Error : AnswerData Not Find QuestionInfo By id " + id);
                return null;
            }
        }

        public int GetAllCount()
        {
            return number;
        }

        public int GetAllTime()
        {
            return time;
        }
    }
}
