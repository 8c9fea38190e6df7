/*
 * Three guide trigger conditions over the master's equipment, each finding its slot from
 * CheckData.Param[0] as a string. The first passes when that equipment reaches the qhLevel in
 * Param[1]. The second passes when IsJinjie reports true for it, and the third returns false.
 */
using GameData;
using GameModel;

namespace JalreRia
{
    public class CheckMasterEquipLevel : GameData.ITriggerCondition
    {
        public bool CheckGuideCanTrigger(GameData.GuideSerialData data)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            // Param[0] is the equipment position; int.Parse throws on non-numeric text, and a
            // missing entry also throws.
            MasterEquipData equipData = playerModel.m_MasterModel.GetEquipDataByEquipPos(int.Parse(CheckData.Param[0]));
            if (equipData == null) return false;
            
            // The threshold is inclusive: with Param[1] "5", level 5 passes and level 4 fails.
            if (equipData.qhLevel < int.Parse(CheckData.Param[1])) return false;

            return true;
        }


        public GuideTriCheckData CheckData { get; set; }
    }

    public class CheckMasterEquipLevelUp : GameData.ITriggerCondition
    {
        public bool CheckGuideCanTrigger(GameData.GuideSerialData data)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            // The same slot lookup from Param[0]; no level threshold is read here.
            MasterEquipData equipData = playerModel.m_MasterModel.GetEquipDataByEquipPos(int.Parse(CheckData.Param[0]));
            if (equipData == null) return false;

            if (!equipData.IsJinjie()) return false;

            return true;
        }

        public GuideTriCheckData CheckData { get; set; }
    }

    public class CheckMasterEquipStoneInfo : GameData.ITriggerCondition
    {
        public bool CheckGuideCanTrigger(GameData.GuideSerialData data)
        {
            return false;
        }

        public GuideTriCheckData CheckData { get; set; }        
    }
}
