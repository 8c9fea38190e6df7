/*
 * Holds one other player's view models and rebuilds all of them from a MatrixFightInfo message in
 * UpdateData. Each call creates fresh sub-model objects instead of updating the old ones, so
 * references taken earlier keep the previous data. Order matters: playerData is filled first
 * because its level feeds both attrData and MasterModelData. MasterModelData must also exist
 * before the accessories add their stats to it.
 */
using System.Collections.Generic;

namespace GameModel
{
    //其他玩家数据存取
    public class PlayerCommonInfo : GameData.DataBase
    {
        public long nPlayerID;
        public bool bIsCaptian = false;
        public string sGuildName;
        public long nGuildId;
        public bool isFreedomPkDone;
        public GameData.eCampKind eCamp;

        public int nTeamID;

        public int nKillScore = 0;

        public bool bIsRobot = false;
        /// <summary>
        /// Defaults to 1.0; PlayerOtherListData sets it to attr_range / 100.
        /// </summary>
        public float fAttrRatio = 1.0f;

        public BriefPlayerData playerData;
        public EntityAttrData attrData;
        public SkillModelData skillData;
        public MatrixModel MatrixData;
        public MasterModel MasterModelData;
        public AccessoryModuleData accessoryModuleData;
        public List<protocol.BuddyScoreShowInfo> scoreInfoList;
        public protocol.OtherPlayerHonorInfo honorShowInfo;



        public BagModelData bagModel { get { return ModelLayer.Instance.bagModel; } }

        public void UpdateData(protocol.MatrixFightInfo data)
        {
            protocol.PlayerProfile tempProfile = data.profile;

            playerData = new BriefPlayerData();
            playerData.Initialize();
            playerData.UpdateData(tempProfile);
            List<protocol.BuddyAttribute> tempBattleBuddy = data.buddyattr;
            attrData = new EntityAttrData();
            attrData.Initialize();
            attrData.UpdateData(tempBattleBuddy);
            attrData.UpdateAssistanceData(data.assistance_buddy);
            attrData.UpdateLevel(playerData.GetPlayerAttrInt(GameData.PlayerAttrID.ID_LEVEL));

            nGuildId = data.guild_id;
            sGuildName = data.guild_nickname;
            isFreedomPkDone = data.is_freedom_pk_done;

            protocol.MatrixInfo TempMatrix = data.matrix;
            MatrixData = new MatrixModel();
            MatrixData.UpdateOtherPlayerData(TempMatrix); 

            List<protocol.SkillDetailInfo> TempSkillList = data.skilllist;
            skillData = new SkillModelData();
            skillData.Initialize();
            skillData.UpdateData(TempSkillList);
            skillData.UpdateRuneDetailInfoList(data.runelist);

            MasterModelData = new MasterModel();
            // Level and player id are set and InitProperty runs before any equipment, stone,
            // jewelry or skill data is applied to the master model.
            MasterModelData.SetAttrbuteValue(GameData.AttrID.level, playerData.GetPlayerAttrInt(GameData.PlayerAttrID.ID_LEVEL));
            MasterModelData.m_nPlayerID = data.profile.user_id;
            MasterModelData.InitProperty();
            MasterModelData.UpdateEquip(data.equiplist);
            MasterModelData.UpdateEquipStar(data.master_equip_star_info);

            MasterModelData.UpdateStone(data.stonelist);
            MasterModelData.UpdateJewelry(data.jewelrylist);
            MasterModelData.UpdateKarmaShelf(data.jewelryfatelist);
            MasterModelData.UpdateUpgradeInfo(data.upgrade_expert_info, true);
            MasterModelData.UpdateExerciseSkillInfo(data.guild_skill_info);

            // Accessory stats are pushed into the MasterModelData built just above, so this must
            // come after it.
            accessoryModuleData = new AccessoryModuleData();
            accessoryModuleData.GetAllAccessory(data.accessorylist);
            accessoryModuleData.AddAttrToMasterAttr(MasterModelData);

            // scoreInfoList ends up pointing at the message's own list rather than the new empty
            // one. honorShowInfo below likewise keeps the message's reference.
            scoreInfoList = new List<protocol.BuddyScoreShowInfo>();
            scoreInfoList = data.buddy_score_info;

            honorShowInfo = data.honor_info;
        }
    }
}
