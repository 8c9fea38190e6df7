/*
 * Keeps the player's five-element talisman records and study level, and derives attribute totals
 * for them from the talisman tables. SetTalismanInfo replaces the whole record list, and
 * SetWuxingLuInfo overwrites single entries in it. GetMasterWuXingLus finds an entry by treating
 * the element's enum value as its template id. The attribute helpers read level, star and study
 * rows from DataLayer.Instance.fiveEleTalismanData. Each row holds a string of the form
 * "id;value|id;value", and the helpers parse it and add the values into one dictionary per
 * attribute id.
 */
using GameData;
using Global;
using Tableload;
using protocol;
using System.Collections.Generic;
using System;

namespace GameModel
{
    public class FiveEleTalismanModel : ModelData
    {
        /// <summary>
        /// Set only as a side effect of GetFiveEleAttrDic. It holds the attribute id of the first
        /// entry in the last level row that was summed.
        /// </summary>
        public AttrID _firstAttr;
        /// <summary>
        /// Set the same way as _firstAttr, from the second entry of that row. It keeps its old
        /// value if that row has fewer than two entries.
        /// </summary>
        public AttrID _secondAttr;

        private List<MasterWuXingLuInfo> m_totalTalismans = new List<MasterWuXingLuInfo>();
        public int m_studyLevel = 0;

        public override bool Initialize()
        {
            return base.Initialize();
        }

        public override void Finalized()
        {
            base.Finalized();
        }

        /// <summary>
        /// Keeps the server's list object itself rather than copying it. A null message or a null
        /// list leaves the previous list and study level unchanged.
        /// </summary>
        public void SetTalismanInfo(MasterWuXingLusInfo info)
        {
            if (info == null || info.wu_xing_lu_list == null)
                return;
            m_totalTalismans = info.wu_xing_lu_list;
            m_studyLevel = info.study_level;
        }

        /// <summary>
        /// Overwrites every entry whose template id matches. An unmatched template id is not
        /// appended, so only records already set by SetTalismanInfo can change.
        /// </summary>
        public void SetWuxingLuInfo(MasterWuXingLuInfo info)
        {
            if (m_totalTalismans == null)
                return;
            for (int i = 0; i < m_totalTalismans.Count; i++)
            {
                if (m_totalTalismans[i].template_id == info.template_id)
                    m_totalTalismans[i] = info;
            }
        }

        /// <summary>
        /// Relies on each record's template_id being equal to the numeric value of its element.
        /// Returns the first match, or null when none matches.
        /// </summary>
        public MasterWuXingLuInfo GetMasterWuXingLus(FiveElements _ele)
        {
            if (m_totalTalismans == null)
                return null;
            for (int i = 0; i < m_totalTalismans.Count; i++)
            {
                if (m_totalTalismans[i].template_id == (int)_ele)
                    return m_totalTalismans[i];
            }
            return null;
        }

        /// <summary>
        /// Maps each element to a fixed localisation key. Any value outside the five cases gives an
        /// empty string.
        /// </summary>
        public string GetEleTalismanName(FiveElements _ele)
        {
            switch (_ele)
            {
                case FiveElements.Golden:
                    return "key_fiveEle_golden";
                case FiveElements.Wood:
                    return "key_fiveEle_wood";
                case FiveElements.Water:
                    return "key_fiveEle_water";
                case FiveElements.Fire:
                    return "key_fiveEle_fire";
                case FiveElements.Earth:
                    return "key_fiveEle_earth";
            }
            return "";
        }

        /// <summary>
        /// Gives a fixed icon name for each element, and an empty string for any other value.
        /// </summary>
        public string GetEleTalismanIcon(FiveElements _ele)
        {
            switch (_ele)
            {
                case FiveElements.Golden:
                    return "wuxing_wen01_big_9";
                case FiveElements.Wood:
                    return "wuxing_wen02_big_8";
                case FiveElements.Water:
                    return "wuxing_wen03_big_7";
                case FiveElements.Fire:
                    return "wuxing_wen04_big_6";
                case FiveElements.Earth:
                    return "wuxing_wen05_big_5";
            }
            return "";
        }


        /// <summary>
        /// True only when some star row of the element matches both the given level, through
        /// m_nLevelMax, and the given star. A missing table gives false.
        /// </summary>
        public bool IsUpStar(FiveElements _ele, int level, int star)
        {
            List<StrucCTblMasterWuXingLuStar> list = DataLayer.Instance.fiveEleTalismanData.GetTalismanStar(_ele);
            if (list == null)
                return false;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].m_nLevelMax == level && star == list[i].m_nStar)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The totals are cumulative: every level row with m_nLevel &lt;= level and every star row
        /// with m_nStar &lt;= star are added together. For example, level rows "1;10|2;5" at level
        /// 1 and "1;20" at level 2, asked at level 2, give {1:30, 2:5}.
        /// </summary>
        public Dictionary<int, int> GetFiveEleAttrDic(FiveElements _ele, int level, int star)
        {
            Dictionary<int, int> allPro = new Dictionary<int, int>();
            List<StrucCTblMasterWuXingLuLevel> levelList = DataLayer.Instance.fiveEleTalismanData.GetTalismanLevel(_ele);
            if (levelList != null)
            {
                for (int i = 0; i < levelList.Count; i++)
                {
                    if (levelList[i].m_nLevel > level)
                        continue;
                    string[] aa = levelList[i].m_strAttr.Split('|');
                    if (aa != null)
                    {
                        for (int j = 0; j < aa.Length; j++)
                        {
                            string[] bb = aa[j].Split(';');
                            // Segments without a ';' are skipped. Non-numeric parts make int.Parse
                            // throw.
                            if (bb.Length > 1)
                            {
                                int attrId = int.Parse(bb[0]);
                                int attrValue = int.Parse(bb[1]);
                                if (allPro.ContainsKey(attrId))
                                    allPro[attrId] += attrValue;
                                else
                                    allPro.Add(attrId, attrValue);
                                // Because this runs for every qualifying row, the last level row
                                // processed decides _firstAttr and _secondAttr.
                                if (j == 0)
                                    _firstAttr = (AttrID)attrId;
                                if (j == 1)
                                    _secondAttr = (AttrID)attrId;
                            }
                        }
                    }
                }
            }
            // Star rows add to the same dictionary, so an attribute present in both tables gets
            // the sum of both.
            List<StrucCTblMasterWuXingLuStar> starList = DataLayer.Instance.fiveEleTalismanData.GetTalismanStar(_ele);
            if (starList != null)
            {
                for (int i = 0; i < starList.Count; i++)
                {
                    if (starList[i].m_nStar > star)
                        continue;
                    string[] aa = starList[i].m_strAttr.Split('|');
                    if (aa != null)
                    {
                        for (int j = 0; j < aa.Length; j++)
                        {
                            string[] bb = aa[j].Split(';');
                            if (bb.Length > 1)
                            {
                                int attrId = int.Parse(bb[0]);
                                int attrValue = int.Parse(bb[1]);
                                if (allPro.ContainsKey(attrId))
                                    allPro[attrId] += attrValue;
                                else
                                    allPro.Add(attrId, attrValue);
                            }
                        }
                    }
                }
            }
            return allPro;
        }

        /// <summary>
        /// 学习方士到第几级
        /// </summary>
        /// <param name="star"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetAccEleStudy(int star)
        {
            // Adds up study rows 1 through star. For example, star = 3 reads rows 1, 2 and 3. A
            // star of zero or less gives an empty dictionary, and a missing row is skipped.
            Dictionary<int, int> all = new Dictionary<int, int>();
            for (int i = 0; i < star; i++)
            {
                var wuxingStudy = i + 1;
                StrucCTblMasterWuXingLuStudy levelList = DataLayer.Instance.fiveEleTalismanData.GetWuxingStudyInfo(wuxingStudy);
                if (levelList == null)
                    continue; ;
                string[] aa = levelList.m_strAttr.Split('|');
                for (int ii = 0; ii < aa.Length; ii++)
                {
                    string[] bb = aa[ii].Split(';');
                    if (bb.Length > 1)
                    {
                        int attrId = int.Parse(bb[0]);
                        int attrValue = int.Parse(bb[1]);
                        if (all.ContainsKey(attrId))
                            all[attrId] += attrValue;
                        else
                            all.Add(attrId, attrValue);
                    }
                }
            }
            return all;
        }
    }
}
