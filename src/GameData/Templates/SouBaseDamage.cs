using System.Collections.Generic;

namespace GameData
{
    public partial class SouBaseDamage
    {
        public int eEleType;
    }
}
