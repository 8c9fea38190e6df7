/*
 * Holds a skill's video asset, skill name atlas and m_strHetiUISound strings.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SkillVideoData
    {
        public string m_strstrVideoAsset;
        public string m_strSkillNameAtlas;
        public string m_strHetiUISound;
    }
}
