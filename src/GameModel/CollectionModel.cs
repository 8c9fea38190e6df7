/*
 * Holds the player's collected heroes and relics as two protocol objects, and the getters return
 * the held instances themselves.
 */
namespace GameModel
{
    /// <summary>
    /// The player's collection: collected heroes and collected relics.
    /// </summary>
    public class CollectionModel : ModelData
    {
        private protocol.CollectionBuddyInfo m_buddyInfo = new protocol.CollectionBuddyInfo();
        private protocol.CollectionRelicInfo m_relicInfo = new protocol.CollectionRelicInfo();

        public protocol.CollectionBuddyInfo GetCollectionBuddy()
        {
            return m_buddyInfo;
        }

        public protocol.CollectionRelicInfo GetCollectionRelicInfo()
        {
            return m_relicInfo;
        }

        public override void Clear()
        {
            // Clear swaps in new empty objects instead of emptying the old ones, so a reference
            // fetched before Clear still holds the old data.
            m_buddyInfo = new protocol.CollectionBuddyInfo();
            m_relicInfo = new protocol.CollectionRelicInfo();
        }
    }
}
