using System;
using GameData;

namespace JalreRia
{
    /// <summary>
    /// A navigation request of MapNavManager: what to go to (type and id or position), how to
    /// switch scenes on the way, and what to call when it succeeds or fails.
    /// </summary>
    public class MapNavData
    {
        public eNavType navType = eNavType.None;
        public int value;
        public LSVector destPos = LSVector.Zero;
        public eSwitchType switchType = eSwitchType.PATHTRANSMIT;
        public System.Action onSuccess;
        public System.Action onFailure;

        public void ExecuteSuccessCallBack()
        {
            if (onSuccess != null)
                onSuccess();
        }

        public void ExecuteFailureCallBack()
        {
            if (onFailure != null)
                onFailure();
        }
    }

    /// <summary>A town map of the map table that navigation can transmit to.</summary>
    public class MapPointNavData
    {
        public int mapId;
        public int scendId;
        public int mapType;
        public int jumpPointId;
        public bool isTransmit;
    }

    /// <summary>Position of a jump point or an NPC in a scene.</summary>
    public class MapPosNavData
    {
        public int m_nID;
        public int m_nSceneID;
        public LSVector m_position;

        public MapPosNavData(int nID, int nSceneID, LSVector position)
        {
            m_nID = nID;
            m_nSceneID = nSceneID;
            m_position = position;
        }
    }
}
