/*
 * Sums the attribute bonuses of a hero's active breakthrough entries into a dictionary keyed by
 * attribute ID, which GetAttrValue reads. Init builds the whole dictionary from the owning
 * player's breakthrough level. MSG_BREAKTHROUGH_ATTR_UPDATE refreshes the active list and
 * recomputes only the attribute IDs carried in the message. The breakthrough level comes from the
 * local player model when the entity's PlayerGuid matches it. Otherwise it comes from that
 * player's common info, falling back to the local player when no info exists.
 */
using System.Collections.Generic;
using GameData;
using GameModel;

namespace JalreRia
{
    public class BreakthroughComp : GameComponent
    {
        protected EntityBase m_trunk;

        private Dictionary<int, HeroBreakthrough> m_dictAllBreakthrough;
        private List<HeroBreakthrough> m_breakthroughtList = null;    // 激活的突破列表
        private Dictionary<int, double> m_DicAllAttr = new Dictionary<int, double>();
        public BreakthroughComp()
        {
        }

        public override void Init(object obj)
        {
            m_trunk = (EntityBase)m_Parent;
           
            m_dictAllBreakthrough = heroTempData.GetBreakthroughDict();
            
            InitAttr();


            RegisterMsg<object>(MSG.MSG_BREAKTHROUGH_ATTR_UPDATE, OnUpdateAttrChange);
        }

        private void GetActiveBreakthroughList()
        {
            int currentBreakthroughLevel = GetPlayerAttrValue(PlayerAttrID.PA_BREAKTHROUGH_LEVEL);
            m_breakthroughtList = heroTempData.GetActiveBreakthrough(currentBreakthroughLevel);
        }

        public void OnUpdateAttrChange(object param)
        {
            // 更新成为激活的列表
            GetActiveBreakthroughList();

            // The payload must be a List<int> of attribute IDs. Any other payload leaves the
            // dictionary unchanged, although the active list has already been refreshed.
            List<int> attrTypeList = param as List<int>;

            if (attrTypeList == null)
                return;

            for (int i = 0; i < attrTypeList.Count; ++i)
            {
                // Each listed ID is set to 0 and then summed from the active entries whose nAttrID
                // matches it. An ID with no active entry therefore ends at 0 rather than being
                // removed.
                m_DicAllAttr[attrTypeList[i]] = 0;
                for (int j = 0; j < m_breakthroughtList.Count; ++j)
                {
                    if (m_breakthroughtList[j].nAttrID == attrTypeList[i])
                    {
                        m_DicAllAttr[attrTypeList[i]] += attrData.GetRealValueByAttrID(m_breakthroughtList[j].nAttrID, (double)m_breakthroughtList[j].nAttrNum);
                    }

                }
            }

            SetDoEventReturnFlag(false);
        }

        public void InitAttr()
        {
            // 得到成为激活的列表
            GetActiveBreakthroughList();

            // Without an active list, the dictionary keeps whatever it held before.
            if (m_breakthroughtList == null)
                return;

            m_DicAllAttr.Clear();

            int attrId = 0;
            int attrValue = 0;
            for (int i = 0; i < m_breakthroughtList.Count; ++i )
            {
                // Here the ID and amount come from the full table entry keyed by the active
                // entry's nBreakthroughLevel, not from the active entry itself. A level missing
                // from the table throws KeyNotFoundException.
                attrId = m_dictAllBreakthrough[m_breakthroughtList[i].nBreakthroughLevel].nAttrID;
                attrValue = m_dictAllBreakthrough[m_breakthroughtList[i].nBreakthroughLevel].nAttrNum;

                double fActValue = attrData.GetRealValueByAttrID(attrId, (double)attrValue);
                // Entries sharing an attribute ID add up: two entries converting to 10 and 15 give
                // 25.
                if (m_DicAllAttr.ContainsKey(attrId))
                {
                    m_DicAllAttr[attrId] += fActValue;
                }
                else
                {
                    m_DicAllAttr[attrId] = fActValue;
                }
            }
        }

        public double GetAttrValue(int attrID)
        {
            double attrValue = 0;

            // An ID never computed leaves attrValue at 0.
            m_DicAllAttr.TryGetValue(attrID, out attrValue);
            return attrValue;
        }

        private PlayerModel playerData
        {
            get { return GameModel.ModelLayer.Instance.playerModel; }
        }

        private int GetPlayerAttrValue(PlayerAttrID attrID)
        {
            long playerId = m_trunk.PlayerGuid;

            if (playerId == playerData.m_nPlayerID)
            {
                return playerData.GetPlayerAttrInt(attrID);
            }
            else
            {
                PlayerCommonInfo commonInfo = ModelLayer.Instance.playerOtherListData.GetPlayerCommonInfo(playerId);

                // With no cached info for that player, the local player's attribute is used.
                if (commonInfo == null)
                {
                    return playerData.GetPlayerAttrInt(attrID);
                }
                else
                    return commonInfo.playerData.GetPlayerAttrInt(attrID);
            }
        }

        
        private EntityTempData heroTempData
        {
            get { return GameData.DataLayer.Instance.entityTempData; }
        }
        private BagModelData bagModelData
        {
            get
            {
                return ModelLayer.Instance.bagModel;
            }
        }

        private AttrExchangeData attrData
        {
            get { return GameData.DataLayer.Instance.attrExchangeData; }
        }
    }
}
