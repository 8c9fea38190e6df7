/*
 * Builds an id-keyed cache of award entries from the loaded award table during Initialize, then
 * releases the table. Lookups go through GetInfoByID or CheckContainsKey.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// 宗门奖励表数据
    /// </summary>
    public class SeptAwardData : ModelData
    {
        private Dictionary<int, SeptAwardInfo> m_dicSeptAward;
        public SeptAwardInfo m_curSeptAwardInfo = null;
        
        public override bool Initialize()
        {
            base.Initialize();
            
            m_dicSeptAward = new Dictionary<int, SeptAwardInfo>();
            UpdateMatchTbl();
            
            return true;
        }

        public override void Finalized()
        {
            base.Initialize();
        }

        public void UpdateMatchTbl()
        {
            foreach (var kvp in tablemgr.Instance.g_oTblSeptAward.m_hTblSeptAward)
            {
                // Ids that are already cached are skipped, so existing entries are never
                // overwritten.
                if (!m_dicSeptAward.ContainsKey(kvp.Key))
                {
                    var info = new SeptAwardInfo();
                    info.UpdataData(kvp.Value);
                    m_dicSeptAward.Add(kvp.Key,info);
                }
            }
            // The table reference is cleared after the copy, so this must run once, after the
            // dictionary is created; a second call would dereference the cleared table.
            tablemgr.Instance.g_oTblSeptAward = null;
        }

        public SeptAwardInfo GetInfoByID(int nID)
        {
            if (m_dicSeptAward.ContainsKey(nID))
                return m_dicSeptAward[nID];
            
            // A missing id logs an error and returns null; CheckContainsKey tests for an id
            // without logging.
            Debug.LogError("SeptAwardData::GetInfoByID Error! =>Not Info By ID:" + nID);
            return null;
        }

        public bool CheckContainsKey(int nID)
        {
            return m_dicSeptAward.ContainsKey(nID);
        }
    }
}
