/*
 * Extends EntityTplData with a commander type, single units and summon infos; both lists start
 * null.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CommanderTplData : EntityTplData
    {
        public CommanderType commanderType;
        public List<SoliderArrayUnit> listSingleUnit;
        public List<SSummonInfo> listSummonInfo;
    }
}
