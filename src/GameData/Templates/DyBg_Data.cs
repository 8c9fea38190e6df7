/*
 * Groups DyBgLoopObject and DyBgNotLoopObject lists, both starting empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class DyBg_Data
    {
        public List<DyBgLoopObject> loopObject = new List<DyBgLoopObject>();
        public List<DyBgNotLoopObject> notloopObject = new List<DyBgNotLoopObject>();
    }
}
