/*
 * One skill's config: m_nCD, show and team-visible integers, two type integers and a language
 * description string.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SkillConfigData
    {
        public int m_nCD;
        public int m_nIsShow;
        public int m_nskilltype;
        public int m_nTeamVisible;
        public int m_ntype;
        public string m_strLanguageDescription;
    }
}
