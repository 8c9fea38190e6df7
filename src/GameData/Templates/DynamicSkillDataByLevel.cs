/*
 * Wraps one SouBaseDamage value, m_DamageByLevel, which starts null.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class DynamicSkillDataByLevel
    {
        public SouBaseDamage m_DamageByLevel;
    }
}
