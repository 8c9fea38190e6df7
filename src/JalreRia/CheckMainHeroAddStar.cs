/*
 * A guide trigger condition that checks four things in turn. The master-star system must be open,
 * and the first fight member must resolve to a hero with buddy data. That hero's grade must be
 * below MSStarMax.MMSM, and the bag must hold at least as many fragment items as the next star
 * costs.
 */
using GameData;
using GameModel;

namespace JalreRia
{
    public class CheckMainHeroAddStar : GameData.ITriggerCondition
    {
        public GuideTriCheckData CheckData { get; set; }

        public bool CheckGuideCanTrigger(GameData.GuideSerialData data)
        {
            SystemOpenModel modelSys = ModelLayer.Instance.systemOpenModel;
            if (!modelSys.IsSystemOpen((int)SystemType.SYSTEM_MASTER_STAR))
                return false;

            // Index 0 of the fight members is taken and then looked up again by NetID among the
            // team's heroes.
            EntityBase entity = WorldManager.ms_TeamMgr.GetFightMemberByIndex(0);                        
            if (entity == null)
                return false;

            entity = WorldManager.ms_TeamMgr.GetHeroByNetID(entity.NetID);
            if (entity == null) //主角
                return false;

            // Buddy data is keyed by the entity's template-ID attribute, cast from double to int.
            BuddyJH buddyJhData = DataLayer.Instance.entityTempData.GetBuddyJhByTplID((int)entity.GetAttrDouble(AttrID.ATTR_TEMPLATE_ID));
            if (buddyJhData == null)
                return false;

            int nLevel = (int)entity.GetAttrDouble(AttrID.ATTR_GRADE),
                nMaxStar = (int)MSStarMax.MMSM;              

            // At or above the maximum star the guide stays off.
            if (nLevel < nMaxStar)
            {
                BagModelData bagmodel = ModelLayer.Instance.bagModel;
                BuddyStarData dataStart = DataLayer.Instance.buddyStartData;

                // The cost depends on the buddy grade and the current star level. With a cost of
                // 20, 25 fragments pass and 19 fail.
                int nFragItemid = buddyJhData.nbuddyFrag, neNeedPieceNumber = dataStart.GetBuddyStarCostNumber(buddyJhData.nbuddyGrade, nLevel);
                long nPieceCount = 0;
                // A fragment item ID of 0 always leads to false.
                if (nFragItemid != 0)
                {
                    ItemData showAward = bagmodel.GetDyItemData(nFragItemid);
                    nPieceCount = showAward.count;
                    if (nPieceCount >= neNeedPieceNumber)
                    {
                        return true;
                    }
                }

                return false;
            }
            else
            {
                return false;
            }        
        }
    }
}
