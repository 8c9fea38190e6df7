using GameData;

namespace GameModel
{
    /// <summary>
    /// Attribute groups of the master (the player character).
    /// </summary>
    public static class AttributeProp
    {
        /// <summary>
        /// The base fight attributes: AttrID.INDEX_ATTR_BASE_BEGIN up to (not including)
        /// AttrID.INDEX_ATTR_BASE_END.
        /// </summary>
        public static readonly AttrID[] BaseProperties = CreateBaseProperties();

        private static AttrID[] CreateBaseProperties()
        {
            int nBegin = (int)AttrID.INDEX_ATTR_BASE_BEGIN;
            int nEnd = (int)AttrID.INDEX_ATTR_BASE_END;
            AttrID[] props = new AttrID[nEnd - nBegin];
            for (int i = 0; i < props.Length; i++)
            {
                props[i] = (AttrID)(nBegin + i);
            }
            return props;
        }
    }

    /// <summary>
    /// Status of a master jewelry piece (MasterJewelryData.nStatus): -1 in the bag, 1 worn, above
    /// 100 on the karma shelf (slot = status % 100).
    /// </summary>
    public enum MasterEquipStatus
    {
        /// <summary>In the bag, so it can go on the karma shelf to be refined.</summary>
        cEquipStatus_Decompose = -1,
    }

    /// <summary>
    /// Ids of the system-open table that the master screens check.
    /// </summary>
    public static class MsgIDDefine
    {
        /// <summary>
        /// The karma shelf; its slot n is open when system MASTER_KARMASHELF_SYSTEM_ID + n is.
        /// </summary>
        public const int MASTER_KARMASHELF_SYSTEM_ID = 1600;
    }
}
