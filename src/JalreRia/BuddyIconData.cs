/*
 * Pairs a freshly created BuddyJHData with an index type that starts at 0.
 */
using GameModel;

namespace JalreRia
{
    public class BuddyIconData
    {
        public BuddyJHData buddyData;
        public int indexType = 0;

        public BuddyIconData()
        {
            buddyData = new BuddyJHData();
            indexType = 0;
        }
    }
}
