using System.Collections.Generic;
using System.Text;
using JalreRia;

namespace GameData
{
    /// <summary>Kinds of player input counted for the operation report.</summary>
    public enum EUIInputType
    {
        UIINPUTTYPE_NONE = 0,
        UIINPUTTYPE_BUTTON = 1,
        UIINPUTTYPE_JOYSTICK = 2,
        UIINPUTTYPE_SKILL = 3,
        UIINPUTTYPE_MOUNT = 4,
    }

    /// <summary>Town inputs counted with the UI inputs (values follow EUIInputType).</summary>
    public enum ENUIInputType
    {
        MOUNT = EUIInputType.UIINPUTTYPE_MOUNT,
    }

    /// <summary>
    /// Counts the player's UI operations by kind between reports; SendUIOperateData reports the
    /// counts to the server as a client action log ("ui_operate,kind:count,...") and starts over.
    /// </summary>
    public class UIOperateManager
    {
        private static UIOperateManager m_tSingleton = null;

        private readonly Dictionary<EUIInputType, int> m_dictCount = new Dictionary<EUIInputType, int>();

        public static UIOperateManager CreateInstance()
        {
            if (m_tSingleton == null)
                m_tSingleton = new UIOperateManager();
            return m_tSingleton;
        }

        public static UIOperateManager Instance()
        {
            return CreateInstance();
        }

        public bool Initialized()
        {
            Reset();
            return true;
        }

        public void AddUIOperateData(EUIInputType type)
        {
            int nCount;
            m_dictCount.TryGetValue(type, out nCount);
            m_dictCount[type] = nCount + 1;
        }

        public void SendUIOperateData()
        {
            if (m_dictCount.Count == 0)
                return;
            if (!RpcNet.Instance.IsConnect(ServerType.Gate))
                return;
            List<string> parts = new List<string>();
            parts.Add("ui_operate");
            foreach (KeyValuePair<EUIInputType, int> pair in m_dictCount)
                parts.Add(((int)pair.Key).ToString() + ":" + pair.Value.ToString());
            new _C2SClientActionLogRequest(parts.ToArray()).Send();
            Reset();
        }

        public void Reset()
        {
            m_dictCount.Clear();
        }
    }
}
