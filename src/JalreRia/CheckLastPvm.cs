/*
 * A guide trigger condition about the most recent raid group. It passes when there is no such
 * group and fails when the group's last general copy is limited. Otherwise the game state and
 * whether the current copy is that last copy decide the result.
 */
using GameModel;
using GameData;
using Global;

namespace JalreRia
{
    public class CheckLastPvm : GameData.ITriggerCondition
    {
        public bool CheckGuideCanTrigger(GameData.GuideSerialData data)
        {
            PvmModel pvmModel = ModelLayer.Instance.pvmModel;
            // The raid group count is used directly as the ID of the last group.
            int nLastGroupId = pvmModel.GetGroupCount((int)PvmType.RAID);
            GroupItemData lastGroupData;
            pvmModel.GetGroupData(nLastGroupId, out lastGroupData);
            if (lastGroupData == null)
                return true;

            int nLastCampId = lastGroupData.GetLastCopyID(NewCopyLevel.GENERAL);
            bool bLimit = ModelLayer.Instance.copyLimitModel.GetIsLimit(nLastCampId);

            if (bLimit)
                return false;

            // In the PVM child state, not yet entering a fight passes right away; otherwise a
            // false bReadShowEnterFight blocks the guide.
            if (WorldManager.Instance().GetGameChildStateID() == GameStateType.PVM && WorldManager.Instance().GuideManager.IsInEnterFight == false)
                return true;

            if (WorldManager.Instance().GetGameChildStateID() == GameStateType.PVM && WorldManager.Instance().GuideManager.bReadShowEnterFight == false)
                return false;

            // Outside those cases the guide fires only while the current copy is the last copy.
            if (pvmModel.m_curCopyId != nLastCampId)
                return false;            

            return true;            
        }

        public GuideTriCheckData CheckData { get; set; }
    }
}
