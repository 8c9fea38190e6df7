using System.Collections.Generic;
using LitJson;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Hero equipment: the player's equips by guid (change and develop pushes), the equipment of
    /// other players by user id (from their player data), and the last refine (xl) list.
    /// </summary>
    public class EquipModel : ModelData
    {
        private Dictionary<long, EquipInfo> m_dictEquip = new Dictionary<long, EquipInfo>();
        private Dictionary<long, PlayerData> m_dictOtherPlayer = new Dictionary<long, PlayerData>();
        public JsonData m_xlList = null;

        public void UpdateEquipChange(List<EquipInfo> data)
        {
            if (data == null)
                return;
            for (int i = 0; i < data.Count; i++)
            {
                UpdateEquipDevelop(data[i]);
            }
        }

        /// <summary>
        /// Another player's data, kept with the equipment it carries.
        /// </summary>
        public void UpdateEquipChange(PlayerData data)
        {
            if (data == null || data.profile == null)
                return;
            m_dictOtherPlayer[data.profile.user_id] = data;
        }

        public void UpdateEquipDevelop(EquipInfo data)
        {
            if (data == null)
                return;
            m_dictEquip[data.guid] = data;
        }

        public void UpdateXlList(JsonData data)
        {
            m_xlList = data;
        }

        public override void Clear()
        {
            m_dictEquip.Clear();
            m_dictOtherPlayer.Clear();
            m_xlList = null;
        }
    }
}
