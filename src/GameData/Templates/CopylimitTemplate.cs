/*
 * Holds one integer parameter, nlimitParam, of a limit template.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CopylimitTemplate
    {
        public int nlimitParam;
    }
}
