using System.Collections.Generic;
using GameData;
using LitJson;

namespace GameModel
{
    /// <summary>
    /// Answers whether a game system is open for the player. The open ids come from the server:
    /// the login push kept by LoginProtocolData and the JSON system list (UpdateCollection).
    /// </summary>
    public class SystemOpenModel : ModelData
    {
        private List<int> m_listOpenID = new List<int>();

        /// <summary>
        /// Replaces the ids from a JSON array of system ids; anything else is ignored.
        /// </summary>
        public override void UpdateData(JsonData data)
        {
            if (data == null || !data.IsArray)
                return;

            m_listOpenID.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].IsInt && !m_listOpenID.Contains((int)data[i]))
                {
                    m_listOpenID.Add((int)data[i]);
                }
            }
        }

        public bool IsSystemOpen(int systemID)
        {
            if (m_listOpenID.Contains(systemID))
                return true;

            LoginProtocolData loginData = ModelLayer.Instance.loginProtocolData;
            if (loginData == null)
                return false;

            List<int> openIDs = loginData.GetSystemOpenID();
            return openIDs != null && openIDs.Contains(systemID);
        }

        public bool IsSystemOpen(ENSystemID systemID)
        {
            return IsSystemOpen((int)systemID);
        }

        /// <summary>
        /// Tells the player that the system is still locked and at which level it opens.
        /// </summary>
        public void SystemNotOpenShow(ENSystemID systemID)
        {
            int openLevel = DataLayer.Instance.systemOpenData.GetOpenLevelBySystemID(systemID);
            string tips = string.Format(PromptData.GetPrompt("SystemNotOpenTips"), openLevel);
            Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_DG_ADD_PROMPT_INFO, "UGUI_Prompt_TipsCtrl", tips);
        }

        public override void Clear()
        {
            m_listOpenID.Clear();
        }
    }
}
