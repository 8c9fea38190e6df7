namespace GameModel
{
    /// <summary>
    /// The practice room the player created: its matchmaking id and owner. Reset when the player
    /// leaves the room.
    /// </summary>
    public class PracticeGameData : ModelData
    {
        public int m_nCurRoomID = 0;
        public long m_nRoomOwnerID = 0;

        public void SetCurRoomInfo(int roomID, long ownerID)
        {
            m_nCurRoomID = roomID;
            m_nRoomOwnerID = ownerID;
        }

        public void ResetCurRoomInfo()
        {
            m_nCurRoomID = 0;
            m_nRoomOwnerID = 0;
        }

        public override void Clear()
        {
            ResetCurRoomInfo();
        }
    }
}
