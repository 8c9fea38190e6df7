/*
 * Collects the items gained during a battle copy, reported through the global DmiRecordGetItem
 * message, and formats them as coloured text lines. Reports for the same item id are merged by
 * adding their counts, and the name, type and quality from the first report are kept. The listener
 * is added in Init and removed in Destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Global;
using GameData;


namespace JalreRia
{
    //结算界面控件
    public class NewResult : GameComponent
    {
        public class stItemBriefInfo
        {
            public int nItemID;
            public int nType;
            public string strName;
            public int nCount;
            public int nQuality;

            public void AddCount(int nAddCount)
            {
                nCount += nAddCount;
            }
        }

        Dictionary<int, stItemBriefInfo> m_dictItemBriefInfo;

        public override void Init(object obj)
        {
            m_dictItemBriefInfo = new Dictionary<int, stItemBriefInfo>();

            //给全局消息注册监听事件
            Messenger.AddListener<BattleCopyItem>((System.Enum)DgMsgID.DmiRecordGetItem, RecordGetItemInfo);
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Destroy()
        {
            m_dictItemBriefInfo.Clear();
            m_dictItemBriefInfo = null;

            Messenger.RemoveListener<BattleCopyItem>((System.Enum)DgMsgID.DmiRecordGetItem, RecordGetItemInfo);
            base.Destroy();
        }

        void RecordGetItemInfo(BattleCopyItem data)
        {
            int nItemID = data.m_nItemID;
            if (m_dictItemBriefInfo.ContainsKey(nItemID))
            {
                m_dictItemBriefInfo[nItemID].AddCount((int)data.count);
            }
            else
            {
                stItemBriefInfo briefInfo = new stItemBriefInfo();
                briefInfo.nCount = (int)data.count;
                briefInfo.nItemID = nItemID;
                briefInfo.strName = data.m_strName;
                briefInfo.nType = data.m_nType;
                briefInfo.nQuality = data.m_nQuality;
                m_dictItemBriefInfo.Add(nItemID, briefInfo);
            }
        }


		public string FormatTips()
		{
			string strText = "";
			foreach(stItemBriefInfo briefInfo in m_dictItemBriefInfo.Values)
			{
				// Colour is looked up at nQuality - 1, so quality must be between 1 and the length
				// of FontColors. For example, quality 3, name "Sword" and count 2 give
				// FontColors[2] + "Sword X2[-]" and a newline. Line order follows the dictionary's
				// enumeration.
				strText += GameData.FWFontStyle.FontColors[briefInfo.nQuality-1] + briefInfo.strName + " X" + briefInfo.nCount + "[-]\n";
			}
			return strText;
		}
    }
}
