/*
 * Holds a list of JewelryYF entries, which starts null until it is assigned.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class MasterJewelryYFData
    {
        public List<JewelryYF> jewelryList;
    }
}
