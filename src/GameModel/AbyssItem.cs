/*
 * Holds one abyss entry built from a protocol.AbyssItem, taking its id, copy id, copy level and
 * the words list as affixs.
 */
using System.Collections.Generic;
using Protocol;

namespace GameModel
{
    public class AbyssItem
    {
        public int id;
        public int copyID;
        public int copyLevel;
        public List<int> affixs;
        public AbyssItem(protocol.AbyssItem item)
        {
            id = item.id;
            copyID = item.copy_id;
            copyLevel = item.copy_level;
            affixs = item.words;
        }

    }
}
