using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// An owned hero: guid, template, fight value, attributes (double) and props (long) by id.
    /// </summary>
    public class HeroAttr
    {
        public long guid;
        public int templateId;
        public int fight;
        public Dictionary<int, double> dictAttrDouble = new Dictionary<int, double>();
        public Dictionary<int, long> dictProp = new Dictionary<int, long>();
    }

    /// <summary>
    /// Where a hero stands in a lineup: on the field (pos), assisting, idle or not recruited.
    /// </summary>
    public class HeroPosState
    {
        public int templateId;
        public long guid;
        public int pos = -1;
        public EHeroPosState state = EHeroPosState.State_NoRecruit;
    }

    /// <summary>
    /// A hero offered as support, with what the support list sorts by.
    /// </summary>
    public class SupportHeroItem
    {
        public long guid;
        public int templateid;
        public int grade;
        public int stars;
        public int pos;
        public long power;
    }

    /// <summary>
    /// One attribute of a hero as shown: id, value, kind and sort order.
    /// </summary>
    public class AttrStructTemp
    {
        public int attrId;
        public long attrValue;
        public int type;
        public int sort;
    }

    /// <summary>
    /// A lineup slot: the hero (guid and template) and the magic item placed there.
    /// </summary>
    public class BattlePosInfo
    {
        public long guid;
        public int templateId;
        public long magicItemID;

        public void ParseData(protocol.MatrixPosInfo info)
        {
            if (info == null)
            {
                Reset();
                return;
            }
            guid = info.buddy_guid;
            templateId = info.buddy_template_id;
            magicItemID = info.gate_item_id;
        }

        public void Reset()
        {
            guid = 0;
            templateId = 0;
            magicItemID = 0;
        }

        /// <summary>
        /// A hero stands in the slot.
        /// </summary>
        public bool IsValid()
        {
            return guid != 0;
        }
    }
}
