namespace UI
{
    /// <summary>
    /// Ids of the battle UI parts that are switched by message (DgMsgID_CutInToFight).
    /// </summary>
    public enum eUIID
    {
        ChapterUI = 1,
    }
}

namespace UI.NewUIModule
{
    /// <summary>
    /// The chapter (copy group) screen.
    /// </summary>
    public class NewCopyCharpter
    {
        /// <summary>
        /// Group types of the Group table (m_nType).
        /// </summary>
        public enum eCopyChapterType
        {
            COPY_GUILD = GameData.PvmData.GroupTypeGuild,
        }
    }
}
