/*
 * Notice-point model that reaches the player and equipment models through ModelLayer.Instance on
 * each access; GetNoticeDisplayBool answers false for every notice type.
 */
using System.Collections.Generic;
using GameData;
namespace GameModel
{
    public class NoticePointData : ModelData
    {
        public List<bool> m_NoticeList = null;

        public PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }

        public EquipModel equipData
        {
            get { return ModelLayer.Instance.equipModel; }
        }

        public NoticePointData()
        {

        }

        public bool GetNoticeDisplayBool(NoticeTypeID noticeID)
        {
            return false;
        }
    }
}
