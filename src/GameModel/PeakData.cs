/*
 * Keeps stat bonuses for a peak stage and for a PVM copy. SetCurPeakData picks one PeakAttr by
 * copy id and level from m_dictPeakData, and the GetPeakExtra getters read its fields, returning 0
 * when nothing is selected. InitCopyAddAttr and InitShowUI_CopyAddAttr rebuild two parallel sets
 * of tables from a copy's config. Each set holds per-player hero bonuses keyed by guid and a
 * team-wide bonus keyed by attribute id, one set for battle values and one for UI display.
 * GetAttrbuteValue and GetUIShowAttrbuteValue add a player's entry to the team entry, so the
 * matching Init call must run first or they return 0.
 */
using UnityEngine;
using GameData;
using System.Collections.Generic;
using Tableload;

namespace GameModel
{
    public class PeakData : ModelData
    {
        /// <summary>
        /// Set by SetCurPeakData; it is null when the copy id or level has no entry, which makes
        /// every GetPeakExtra getter return 0.
        /// </summary>
        public PeakAttr m_curPeakAttr;
        /// <summary>
        /// Peak bonuses keyed first by copy id and then by level; SetCurPeakData looks up both
        /// keys.
        /// </summary>
        private Dictionary<int, Dictionary<int, PeakAttr>> m_dictPeakData;

        /// <summary>
        /// Team-wide battle bonus per attribute id. GetAttrbuteValue adds it to every player's own
        /// value.
        /// </summary>
        private Dictionary<int, double> m_dictTeamPropExtra;
        /// <summary>
        /// Battle bonus per player guid, then per attribute id. Converted values are summed across
        /// all of that player's matching heroes.
        /// </summary>
        private Dictionary<long, Dictionary<int, double>> m_dictAllBuddyPropExtra;

        /// <summary>
        /// Display twin of m_dictTeamPropExtra, filled only by InitShowUI_CopyAddAttr.
        /// </summary>
        private Dictionary<int, double> m_dictUIShow_TeamPropExtra;
        /// <summary>
        /// Display twin of m_dictAllBuddyPropExtra, filled only by InitShowUI_CopyAddAttr.
        /// </summary>
        private Dictionary<long, Dictionary<int, double>> m_dictUIShow_AllBuddyPropExtra;

        /// <summary>
        /// These accessors read the shared singletons on every use, so nothing is cached in this
        /// class.
        /// </summary>
        private SceneDirInfoData sceneDirInfoData
        {
            get { return DataLayer.Instance.sceneDirInfo; }
        }

        private BagModelData bagModel
        {
            get { return ModelLayer.Instance.bagModel; }
        }

        private AttrExchangeData attrData
        {
            get { return DataLayer.Instance.attrExchangeData; }
        }

        private MatchModuleModel matchModule
        {
            get { return ModelLayer.Instance.matchModuleModel; }
        }

        /// <summary>
        /// Creates the empty tables. It must run before any getter or Init call, because those
        /// index these dictionaries without null checks.
        /// </summary>
        public override bool Initialize()
        {
            m_dictPeakData = new Dictionary<int, Dictionary<int, PeakAttr>>();

            m_dictTeamPropExtra = new Dictionary<int, double>();
            m_dictAllBuddyPropExtra = new Dictionary<long, Dictionary<int, double>>();
            m_dictUIShow_TeamPropExtra = new Dictionary<int, double>();
            m_dictUIShow_AllBuddyPropExtra = new Dictionary<long, Dictionary<int, double>>();

            ParsePeakData();

            return true;
        }
        public override void Finalized()
        {

        }

        /// <summary>
        /// Returns the normal attack bonus of the selected peak entry, or 0 if none is selected.
        /// The four getters after it follow the same pattern for other stats.
        /// </summary>
        public int GetPeakExtraNormalAttack()
        {
            int nCount = 0;

            if (m_curPeakAttr != null)
            {
                nCount += m_curPeakAttr.addNormalAttack;
            }

            return nCount;
        }

        public int GetPeakExtraSkillAttack()
        {
            int nCount = 0;

            if (m_curPeakAttr != null)
            {
                nCount += m_curPeakAttr.addSkillAttack;
            }

            return nCount;
        }

        public int GetPeakExtraNormalDefence()
        {
            int nCount = 0;

            if (m_curPeakAttr != null)
            {
                nCount += m_curPeakAttr.addNormalDefence;
            }

            return nCount;
        }

        public int GetPeakExtraSkillDefence()
        {
            int nCount = 0;

            if (m_curPeakAttr != null)
            {
                nCount += m_curPeakAttr.addSkillDefence;
            }

            return nCount;
        }

        public int GetPeakExtraLife()
        {
            int nCount = 0;

            if (m_curPeakAttr != null)
            {
                nCount += m_curPeakAttr.addLife;
            }

            return nCount;
        }

        /// <summary>
        /// Sums the display bonus for one player and attribute. For example, a per-player value of
        /// 5 plus a team value of 3 gives 8, and either part that is missing counts as 0.
        /// </summary>
        public double GetUIShowAttrbuteValue(long guid, AttrID attrId)
        {
            double value = 0;

            if (m_dictUIShow_AllBuddyPropExtra.ContainsKey(guid))
            {
                if (m_dictUIShow_AllBuddyPropExtra[guid].ContainsKey((int)attrId))
                    value += m_dictUIShow_AllBuddyPropExtra[guid][(int)attrId];
            }

            if (m_dictUIShow_TeamPropExtra.ContainsKey((int)attrId))
                value += m_dictUIShow_TeamPropExtra[(int)attrId];

            return value;
        }

        /// <summary>
        /// Battle-value counterpart of GetUIShowAttrbuteValue, reading the tables filled by
        /// InitCopyAddAttr.
        /// </summary>
        public double GetAttrbuteValue(long guid, AttrID attrId)
        {
            double value = 0;

            if (m_dictAllBuddyPropExtra.ContainsKey(guid))
            {
                if (m_dictAllBuddyPropExtra[guid].ContainsKey((int)attrId))
                    value += m_dictAllBuddyPropExtra[guid][(int)attrId];
            }

            if (m_dictTeamPropExtra.ContainsKey((int)attrId))
                value += m_dictTeamPropExtra[(int)attrId];

            return value;
        }

        /// <summary>
        /// Returns a new dictionary copied from the player's display bonuses, or an empty one if
        /// the guid has no entry. Callers can change the result without touching the stored table.
        /// </summary>
        public Dictionary<int, double> GetShowUI_AllBuddyPropExtra(long guid)
        {
            Dictionary<int, double> buddyProp = new Dictionary<int, double>();

            if (m_dictUIShow_AllBuddyPropExtra.ContainsKey(guid))
            {
                var buddyPropDic = m_dictUIShow_AllBuddyPropExtra[guid];
                using (var dictIt = buddyPropDic.GetEnumerator())
                {
                    while (dictIt.MoveNext())
                    {
                        if (buddyProp.ContainsKey(dictIt.Current.Key))
                        {
                            buddyProp[dictIt.Current.Key] += dictIt.Current.Value;
                        }
                        else
                        {
                            buddyProp.Add(dictIt.Current.Key, dictIt.Current.Value);
                        }
                    }
                }

            }

            return buddyProp;
        }

        /// <summary>
        /// Returns a new copy of the team display table, so changes made by the caller stay out of
        /// the stored values.
        /// </summary>
        public Dictionary<int, double> GetShowUI_TeamPropExtra(long guid)
        {
            Dictionary<int, double> buddyProp = new Dictionary<int, double>();

            using (var dictIt = m_dictUIShow_TeamPropExtra.GetEnumerator())
            {
                while (dictIt.MoveNext())
                {
                    if (buddyProp.ContainsKey(dictIt.Current.Key))
                    {
                        buddyProp[dictIt.Current.Key] += dictIt.Current.Value;
                    }
                    else
                    {
                        buddyProp.Add(dictIt.Current.Key, dictIt.Current.Value);
                    }
                }
            }

            return buddyProp;
        }

        /// <summary>
        /// Adds the copy's team bonus only when the match list has at least one member whose
        /// user_id differs from the local player id. A null list or one holding only the local
        /// player leaves the team tables untouched. Each raw int is converted by
        /// GetRealValueByAttrID and summed into the display or battle table that bShowUI selects.
        /// </summary>
        private void InitTeamAddAttr(CopyTeamPropExtra propExtra, bool bShowUI)
        {
            if (matchModule.m_TeamMatchMember != null)
            {
                var memeberCount = matchModule.m_TeamMatchMember.Count;
                bool bIsOtherPlayer = false;
                // Stops at the first member that is not the local player; members with the local
                // id are skipped.
                for (int i = 0; i < memeberCount; ++i)
                {
                    if (matchModule.m_TeamMatchMember[i].user_id == ModelLayer.Instance.playerModel.m_nPlayerID)
                        continue;

                    bIsOtherPlayer = true;
                    break;
                }

                if (bIsOtherPlayer)
                {
                    Dictionary<int, int> teamProps = propExtra.teamPropExtra;

                    using (var tpIt = teamProps.GetEnumerator())
                    {
                        while (tpIt.MoveNext())
                        {
                            double value2 = attrData.GetRealValueByAttrID((int)tpIt.Current.Key, (double)tpIt.Current.Value);
                            if (bShowUI)
                            {
                                if (m_dictUIShow_TeamPropExtra.ContainsKey(tpIt.Current.Key))
                                {
                                    m_dictUIShow_TeamPropExtra[(int)tpIt.Current.Key] += value2;
                                }
                                else
                                {
                                    m_dictUIShow_TeamPropExtra.Add(tpIt.Current.Key, value2);
                                }
                            }
                            else
                            {
                                if (m_dictTeamPropExtra.ContainsKey(tpIt.Current.Key))
                                {
                                    m_dictTeamPropExtra[(int)tpIt.Current.Key] += value2;
                                }
                                else
                                {
                                    m_dictTeamPropExtra.Add(tpIt.Current.Key, value2);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each other team member, collects up to three hero template ids (main, left and
        /// right, skipping ids of 0 or less). For each id listed in the copy's buddy table, it adds
        /// that hero's bonuses under the member's user_id. Two heroes with the same template id
        /// count twice. Null members and the local player are passed over.
        /// </summary>
        private void InitOtherBuddyAddAttr(CopyBuddyPropExtra propExtra, bool bShowUI)
        {
            if (propExtra == null)
                return;

            var buddyListProp = propExtra.buddyPropExtra;
            if (buddyListProp == null)
                return;

            if (matchModule.m_TeamMatchMember != null)
            {
                // The list is reused for each member and cleared again per member, so each
                // member's heroes are handled on their own.
                List<int> listTeam = new List<int>();

                var memeberCount = matchModule.m_TeamMatchMember.Count;
                listTeam.Clear();

                for (int i = 0; i < memeberCount; ++i)
                {

                    MatchMemberInfo memeber = matchModule.m_TeamMatchMember[i];

                    if (memeber == null)
                        continue;

                    if (memeber.user_id == ModelLayer.Instance.playerModel.m_nPlayerID)
                        continue;

                    listTeam.Clear();

                    if (memeber.MainHeroTpl > 0)
                        listTeam.Add(memeber.MainHeroTpl);
                    if (memeber.left_heroTpl > 0)
                        listTeam.Add(memeber.left_heroTpl);
                    if (memeber.right_heroTpl > 0)
                        listTeam.Add(memeber.right_heroTpl);

                    int buddyCount = listTeam.Count;
                    for (int j = 0; j < buddyCount; ++j)
                    {
                        int templateId = listTeam[j];

                        if (buddyListProp.ContainsKey(templateId))
                        {
                            Dictionary<int, int> buddyAttr = buddyListProp[templateId];
                            if (bShowUI)
                            {
                                InsertUIShow_BuddyAddAttr(memeber.user_id, buddyAttr);
                            }
                            else
                            {
                                InsertBuddyAddAttr(memeber.user_id, buddyAttr);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Converts each raw attribute value and sums it into the display table under guid,
        /// creating that player's inner dictionary on first use. For example, two heroes that each
        /// give a raw 100 for one attribute leave the sum of both converted values.
        /// </summary>
        private void InsertUIShow_BuddyAddAttr(long guid, Dictionary<int, int> dictAttr)
        {
            if (dictAttr == null)
                return;

            if (m_dictUIShow_AllBuddyPropExtra.ContainsKey(guid))
            {
                using (var attrIt = dictAttr.GetEnumerator())
                {
                    while (attrIt.MoveNext())
                    {
                        double value = attrData.GetRealValueByAttrID((int)attrIt.Current.Key, (double)attrIt.Current.Value);
                        if (m_dictUIShow_AllBuddyPropExtra[guid].ContainsKey(attrIt.Current.Key))
                            m_dictUIShow_AllBuddyPropExtra[guid][(int)attrIt.Current.Key] += value;
                        else
                            m_dictUIShow_AllBuddyPropExtra[guid].Add(attrIt.Current.Key, value);
                    }
                }

            }
            else
            {
                Dictionary<int, double> attrAdd = new Dictionary<int, double>();
                using (var attrIt = dictAttr.GetEnumerator())
                {

                    while (attrIt.MoveNext())
                    {
                        double value = attrData.GetRealValueByAttrID((int)attrIt.Current.Key, (double)attrIt.Current.Value);
                        attrAdd.Add(attrIt.Current.Key, value);
                    }
                }

                m_dictUIShow_AllBuddyPropExtra.Add(guid, attrAdd);
            }

        }

        /// <summary>
        /// Battle-value twin of InsertUIShow_BuddyAddAttr. It writes into m_dictAllBuddyPropExtra
        /// with the same create-or-sum rule.
        /// </summary>
        private void InsertBuddyAddAttr(long guid, Dictionary<int, int> dictAttr)
        {
            if (dictAttr == null)
                return;

            if (m_dictAllBuddyPropExtra.ContainsKey(guid))
            {
                using (var attrIt = dictAttr.GetEnumerator())
                {
                    while (attrIt.MoveNext())
                    {
                        double value = attrData.GetRealValueByAttrID((int)attrIt.Current.Key, (double)attrIt.Current.Value);
                        if (m_dictAllBuddyPropExtra[guid].ContainsKey(attrIt.Current.Key))
                            m_dictAllBuddyPropExtra[guid][(int)attrIt.Current.Key] += value;
                        else
                            m_dictAllBuddyPropExtra[guid].Add(attrIt.Current.Key, value);
                    }
                }

            }
            else
            {
                Dictionary<int, double> dictTmp = new Dictionary<int, double>();
                using (var attrIt = dictAttr.GetEnumerator())
                {

                    while (attrIt.MoveNext())
                    {
                        double value = attrData.GetRealValueByAttrID((int)attrIt.Current.Key, (double)attrIt.Current.Value);
                        dictTmp.Add(attrIt.Current.Key, value);
                    }
                }

                m_dictAllBuddyPropExtra.Add(guid, dictTmp);
            }
        }

        /// <summary>
        /// Collects the template ids of valid slots in battle formation 0. For each id listed in
        /// the copy's buddy table, it adds that hero's bonuses under the guid of slot 0, so all
        /// local heroes' bonuses land on one key. If no slot is valid, nothing is added.
        /// </summary>
        private void InitMyBuddyAddAttr(CopyBuddyPropExtra propExtra, bool bShowUI)
        {
            List<int> listTeam = new List<int>();

            BattlePosInfo[] arrAll = ModelLayer.Instance.heroModel.GetBattleAllInfoByMatrixType(0);
            var memeberCount = arrAll.Length;
            for (int i = 0; i < memeberCount; ++i)
            {
                if (arrAll[i].IsValid())
                    listTeam.Add(arrAll[i].templateId);
            }

            Dictionary<int, int> dictAttr = null;
            int templateId = 0;
            for (int i = 0; i < listTeam.Count; ++i)
            {
                templateId = listTeam[i];
                if (propExtra.buddyPropExtra.ContainsKey(templateId))
                {
                    dictAttr = propExtra.buddyPropExtra[templateId];
                    if (bShowUI)
                    {
                        InsertUIShow_BuddyAddAttr(arrAll[0].guid, dictAttr);
                    }
                    else
                    {
                        InsertBuddyAddAttr(arrAll[0].guid, dictAttr);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the display tables for a copy. It clears both tables and looks up the copy
        /// config, returning early without the broadcast if the config is missing. Local heroes are
        /// added first, then other members, then the team bonus, and then listeners are told
        /// through PEAK_UPDATE_ALL_EXTRA_ATTR.
        /// </summary>
        public void InitShowUI_CopyAddAttr(int nGroupId, int nCopyId, int nLevel)
        {
            // Clearing first matters because the insert helpers add to existing sums; two calls
            // without it would double every bonus.
            m_dictUIShow_AllBuddyPropExtra.Clear();
            m_dictUIShow_TeamPropExtra.Clear();


            sCopyInfo oCopyInfo = null;
            sceneDirInfoData.GetPvmCopyInfo(nGroupId, nCopyId, out oCopyInfo);

            if (oCopyInfo == null)
                return;

            var copyBuddyProp = oCopyInfo.copyBuddyPropExtra;

            if (copyBuddyProp != null && copyBuddyProp.buddyPropExtra != null)
            {
                InitMyBuddyAddAttr(copyBuddyProp, true);
                InitOtherBuddyAddAttr(copyBuddyProp, true);
            }

            var copyTeamProp = oCopyInfo.copyTeamPropExtra;
            if (copyTeamProp != null && copyTeamProp.teamPropExtra != null)
                InitTeamAddAttr(copyTeamProp, true);

            Global.Messenger.Broadcast(DgMsgID.PEAK_UPDATE_ALL_EXTRA_ATTR);
        }

        /// <summary>
        /// Same steps as InitShowUI_CopyAddAttr, but it fills the battle tables and sends no
        /// broadcast.
        /// </summary>
        public void InitCopyAddAttr(int nGroupId, int nCopyId, int nLevel)
        {
            m_dictTeamPropExtra.Clear();
            m_dictAllBuddyPropExtra.Clear();

            sCopyInfo oCopyInfo = null;
            sceneDirInfoData.GetPvmCopyInfo(nGroupId, nCopyId, out oCopyInfo);

            if (oCopyInfo == null)
                return;

            var copyBuddyProp = oCopyInfo.copyBuddyPropExtra;

            if (copyBuddyProp != null && copyBuddyProp.buddyPropExtra != null)
            {
                InitMyBuddyAddAttr(copyBuddyProp, false);
                InitOtherBuddyAddAttr(copyBuddyProp, false);
            }

            var copyTeamProp = oCopyInfo.copyTeamPropExtra;
            if (copyTeamProp != null && copyTeamProp.teamPropExtra != null)
                InitTeamAddAttr(copyTeamProp, false);
        }

        /// <summary>
        /// Resets the selection first, so an absent copy id or level leaves no stale entry from an
        /// earlier call.
        /// </summary>
        public void SetCurPeakData(int nCopyId, int nLevel)
        {
            m_curPeakAttr = null;
            if (m_dictPeakData.ContainsKey(nCopyId))
            {
                if (m_dictPeakData[nCopyId].ContainsKey(nLevel))
                {
                    m_curPeakAttr = m_dictPeakData[nCopyId][nLevel];
                }
            }
        }

        private void ParsePeakData()
        {

            Dictionary<int, List<StrucCTblpeak>> pDic = tablemgr.Instance.g_oTblpeak.m_hTblpeak;

        }
    }
}
