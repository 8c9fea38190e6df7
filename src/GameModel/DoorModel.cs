using GameData;

namespace GameModel
{
    /// <summary>
    /// The door the hero last went through between the stages of a copy: the stage it was left
    /// from gives the leave move, the stage it leads to gives the enter position. Reset when a new
    /// copy starts.
    /// </summary>
    public class DoorModel : ModelData
    {
        public int m_curDoorId = 0;
        public int m_curStageId = 0;

        public void SetCurDoorInfo(int doorId, int stageId)
        {
            m_curDoorId = doorId;
            m_curStageId = stageId;
        }

        public void ResetDoorInfo()
        {
            m_curDoorId = 0;
            m_curStageId = 0;
        }

        /// <summary>
        /// Where the hero appears in the scene after coming through the door; null when the scene
        /// was not entered through a door.
        /// </summary>
        public BornParam GetDoorEnterParam(int sceneID)
        {
            if (m_curDoorId == 0 || m_curStageId == sceneID)
                return null;
            return DataLayer.Instance.doorData.GetDoorEnterParam(m_curDoorId, sceneID);
        }

        /// <summary>
        /// How the hero walks out of the scene to the door; null when no door of this scene was
        /// taken.
        /// </summary>
        public BornParam GetDoorLeaveParam(int sceneID)
        {
            if (m_curDoorId == 0 || m_curStageId != sceneID)
                return null;
            return DataLayer.Instance.doorData.GetDoorLeaveParam(m_curDoorId, sceneID);
        }

        public override void Clear()
        {
            ResetDoorInfo();
        }
    }
}
