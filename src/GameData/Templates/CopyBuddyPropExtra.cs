/*
 * Maps an outer int key to an inner int-to-int dictionary; the outer dictionary starts empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CopyBuddyPropExtra
    {
        public Dictionary<int, Dictionary<int, int>> buddyPropExtra = new Dictionary<int, Dictionary<int, int>>();
    }
}
