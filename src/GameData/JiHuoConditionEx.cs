/*
 * Extension methods on JiHuoCondition that turn an activation condition into display text and
 * decide whether the player already meets it. GetConditionDesc switches on the condition type and
 * fetches a localized template by key through PromptData.MakePormpt. It fills the template from
 * paramOne or paramTwo and sets the finished flag from live player state in ModelLayer, handing
 * off to GetCopyDesc and the check and count helpers below. GetConditionTitleDesc supplies the
 * matching label and current-value caption for the same types. The numeric checks are inclusive,
 * so a value equal to the threshold counts as met.
 */
using cs_recruit;
using Global;

namespace GameData
{
    /// <summary>
    /// 版本激活条件 基本数据。
    /// </summary>
    public static class JiHuoConditionEx
    {
        /// <summary>
        /// 获取激活条件描述，一般用于激活界面。
        /// </summary>
        public static string GetConditionDesc(this JiHuoCondition JiHuoCondition, out bool bIsFinished)
        {
            // Types not handled by the switch return an empty description and an unfinished flag.
            string strConditionDesc = "";
            bIsFinished = false;
            switch (JiHuoCondition.type)
            {
                case JiHuoConditionType.teamLevel:
                    int nLevel = JiHuoCondition.paramOne;
                    // The template receives the required level as its only argument.
                    PromptData.MakePormpt("recruit_teamlevel", out strConditionDesc);
                    strConditionDesc = string.Format(strConditionDesc, nLevel);
                    bIsFinished = CheckTeamLevel(JiHuoCondition, nLevel);
                    break;
                case JiHuoConditionType.copy:
                    int nCopyId = JiHuoCondition.paramOne;
                    int nCopyLevel = JiHuoCondition.paramTwo;
                    PromptData.MakePormpt("recruit_copy", out strConditionDesc);
                    // GetCopyDesc both builds the copy name and sets the finished flag, so no
                    // separate check follows here.
                    string strCopy = GetCopyDesc(JiHuoCondition, nCopyId, nCopyLevel, out bIsFinished);
                    strConditionDesc = string.Format(strConditionDesc, strCopy);
                    break;
                case JiHuoConditionType.achieve:
                    int nAchieveID = JiHuoCondition.paramOne;
                    var kData = tablemgr.Instance.g_oTblAchievement.Get(nAchieveID);
                    // A missing achievement row leaves the description empty, but completion is
                    // still checked below.
                    if (kData != null)
                    {
                        PromptData.MakePormpt("recruit_achieve", out strConditionDesc);

                        string strDescrption = kData.m_strDescription;
                        strConditionDesc = string.Format(strConditionDesc, strDescrption);
                    }

                    GameModel.AchievementModel achieveModel = GameModel.ModelLayer.Instance.achievementModel;
                    // Without an achievement model the condition is reported as not finished.
                    if(achieveModel != null)
                    {
                        bIsFinished = achieveModel.IsFinishedAchieve(nAchieveID);
                    }
                    break;
                case JiHuoConditionType.grade:
                    int nPositionID = JiHuoCondition.paramOne;
                    int nJunGongValue = GameModel.ModelLayer.Instance.pkModuleModel.GetCurJungongExp();
                    Tableload.StrucCTblPkTitle curTitle = DataLayer.Instance.pkModuleData.GetCurPkTitle(nJunGongValue);
                    // The title reached with the current military exp is compared by position id;
                    // for example, a required position 3 is met by a current position of 3 or 5
                    // but not by 2.
                    if(curTitle.m_nPostionID >= nPositionID)
                    {
                        bIsFinished = true;
                    }else
                    {
                        bIsFinished = false;
                    }
                    Tableload.StrucCTblPkTitle singleTitle = DataLayer.Instance.pkModuleData.GetCurPkTitleByPositionID(nPositionID);
                    string strDesc = "";
                    // An unknown position leaves the description argument empty instead of
                    // failing.
                    if(singleTitle != null)
                        strDesc = singleTitle.m_strDesc;
                    PromptData.MakePormpt("recruit_grade", out strConditionDesc);
                    strConditionDesc = string.Format(strConditionDesc, strDesc);
                    break;
                case JiHuoConditionType.vip:
                    int nViplevel = JiHuoCondition.paramOne;
                    PromptData.MakePormpt("recruit_vip", out strConditionDesc);
                    strConditionDesc = string.Format(strConditionDesc, nViplevel);
                    bIsFinished = CheckVipLevel(JiHuoCondition, nViplevel);
                    break;
                case JiHuoConditionType.fight:
                    int nFight = JiHuoCondition.paramOne;
                    PromptData.MakePormpt("recruit_fight", out strConditionDesc);
                    strConditionDesc = string.Format(strConditionDesc, nFight);
                    bIsFinished = CheckFight(JiHuoCondition, nFight);
                    break;
                case JiHuoConditionType.item:
                    int nItemID = JiHuoCondition.paramOne;
                    int nItemCount = JiHuoCondition.paramTwo;
                    var kItemData = tablemgr.Instance.g_oTblItem.Get(nItemID);
                    long count = GetItemCount(JiHuoCondition, nItemID);
                    // Colour and finished flag use the same test: holding 3 of 5 required gives
                    // FF0000 and false, while holding 5 gives FFFFFF and true.
                    string strColor = count >= nItemCount ? "FFFFFF" : "FF0000";
                    bIsFinished = count >= nItemCount ? true : false;
                    // When the item row is missing only an error is logged; the description stays
                    // empty while the finished flag is still set from the count.
                    if (kItemData == null)
                    {
                        LSLog.LogError("激活条件id:" + ((int)JiHuoConditionType.item).ToString() + "找不到物品id: " + nItemID.ToString());
                    }
                    else
                    {
                        PromptData.MakePormpt("recruit_item", out strConditionDesc);
                        // Template arguments are colour, held count and required count, in that
                        // order.
                        strConditionDesc = string.Format(strConditionDesc, strColor, count, nItemCount);
                    }
                    break;
            }
            return strConditionDesc;
        }

        /// <summary>
        /// Builds a copy's display name and reports the copy as finished once its recorded star
        /// count is above zero.
        /// </summary>
        public static string GetCopyDesc(this JiHuoCondition JiHuoCondition, int nCopyId, int nLevel, out bool bIsFinished)
        {
            string strResult = "";
            bIsFinished = false;
            SceneDirInfoData dirInfoData = DataLayer.Instance.sceneDirInfo;
            stUICopyDesInfo UIData = dirInfoData.GetBattleTitleInfo(nCopyId);
            sCopyInfo kCopyInfo = null;
            dirInfoData.GetPvmCopyInfo(nCopyId, out kCopyInfo);
            // Without title info the name cannot be built, so an empty string and an unfinished
            // flag are returned before any progress lookup.
            if (UIData == null)
            {
                LSLog.LogError("language表 没有配置副本信息:CopyID:" + nCopyId.ToString());
                return strResult;
            }

            string levelJingying;
            PromptData.MakePormpt("LevelJingying", out levelJingying);
            // Only level 2 appends the elite suffix; any other level adds nothing.
            string strJingYing = nLevel == 2 ? levelJingying : "";
            strResult = UIData.strCopyName.GetLanguageStr() + strJingYing;

            if(kCopyInfo != null)
            {
                sCopyItemTbl kItemTbl = kCopyInfo.copyTbl;
                // When PVM copy info exists its index is put in front with a space, so index 1-3
                // and name X become "1-3 X".
                strResult = string.Format("{0} {1}", kItemTbl.strIndex, strResult);
            }

            // Progress is looked up by the group and copy ids taken from the title info, not by
            // the nCopyId argument directly.
            GameModel.ModelLayer.Instance.pvmModel.GetCopyData(UIData.nGroupID, UIData.nCopyID, out CopyData kData);
            if (kData != null)
            {
                int nStarNum = kData.levelInfo.star;
                // Any star at all, such as 1 of 3, marks the copy as passed.
                bIsFinished = nStarNum > 0;
            }

            return strResult;
        }

        /// <summary>
        /// 获取激活条件描述，一般用于激活界面。
        /// </summary>
        public static string GetConditionTitleDesc(this JiHuoCondition JiHuoCondition, out string curTitle)
        {
            // Returns the label for the condition and, through curTitle, the caption for the
            // player's current value; both stay empty for achievements.
            string strConditionDesc = "";
            curTitle = "";
            switch (JiHuoCondition.type)
            {
                case JiHuoConditionType.grade:
                    PromptData.MakePormpt("StrGrade", out strConditionDesc);
                    PromptData.MakePormpt("CurGrade", out curTitle);
                    break;
                case JiHuoConditionType.copy:
                    PromptData.MakePormpt("PasCopy", out strConditionDesc);
                    PromptData.MakePormpt("CurCopy", out curTitle);
                    break;
                case JiHuoConditionType.teamLevel:
                    PromptData.MakePormpt("TeamLevel", out strConditionDesc);
                    PromptData.MakePormpt("CurTeamLevel", out curTitle);
                    break;
                case JiHuoConditionType.vip:
                    PromptData.MakePormpt("VIPLevel", out strConditionDesc);
                    PromptData.MakePormpt("CurVIPLevel", out curTitle);
                    break;
                case JiHuoConditionType.fight:
                    PromptData.MakePormpt("PlayerFight", out strConditionDesc);
                    PromptData.MakePormpt("CurFight", out curTitle);
                    break;
                case JiHuoConditionType.item:
                    int nItemID = JiHuoCondition.paramOne;
                    // A temporary ItemData is filled through UpdateItemData only to read the item
                    // name, which becomes a label such as "Name:"; curTitle stays empty for items.
                    ItemData kItemData = new ItemData();
                    kItemData.m_nItemID = nItemID;
                    kItemData.UpdateItemData();
                    strConditionDesc = string.Format("{0}:", kItemData.m_strName);
                    break;
                case JiHuoConditionType.achieve:
                    break;
            }
            return strConditionDesc;
        }

        /// <summary>
        /// 检查等级。
        /// </summary>
        public static bool CheckTeamLevel(this JiHuoCondition JiHuoCondition, int nLevel)
        {
            // The team level is read from the playerLevel attribute; reaching exactly the required
            // level passes.
            int nCurLevel = GameModel.ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.playerLevel);
            return nCurLevel >= nLevel;
        }

        /// <summary>
        /// 检查VIP等级。
        /// </summary>
        public static bool CheckVipLevel(this JiHuoCondition JiHuoCondition, int nLevel)
        {
            int nCurLevel = GameModel.ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.vipLevel);
            return nCurLevel >= nLevel;
        }

        /// <summary>
        /// 检查战斗力。
        /// </summary>
        static bool CheckFight(this JiHuoCondition JiHuoCondition, int nFight)
        {
            // The fight attribute is compared with the required value inclusively, so an equal
            // value passes.
            int nCurFight = GameModel.ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.fight);
            return nCurFight >= nFight;
        }

        /// <summary>
        /// 检查道具。
        /// </summary>
        static long GetItemCount(this JiHuoCondition JiHuoCondition, int nItemID)
        {
            // The item id is passed to the bag lookup; an item that is not found counts as zero
            // held.
            GameData.ItemData kItem = GameModel.ModelLayer.Instance.bagModel.GetItemDataByGuid(nItemID);
            if(kItem == null)
            {
                return 0;
            }
            return kItem.count;
        }
    }
}
