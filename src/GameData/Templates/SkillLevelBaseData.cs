/*
 * One skill level: its SkillConfigData, buff id list, SectionAttr and SouBaseDamage, all of which
 * start null.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SkillLevelBaseData
    {
        public SkillConfigData configData;
        public List<int> m_listBuffID;
        public SectionAttr m_paAttr;
        public SouBaseDamage souBaseDamage;
    }
}
