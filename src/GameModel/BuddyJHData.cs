using GameData;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// A hero (buddy) as shown in a hero cell: its activation template, its entity if the player
    /// has it, star / rouse / breakthrough, and the corner label.
    /// </summary>
    public class BuddyJHData
    {
        public BuddyJH jhData;
        public CharacterEntity entity;
        public int displayid;
        public int nExtra;
        public bool bExist;
        public bool bMask;
        public int buddyStar;
        public int buddyRouse;
        public int buddyBreak;
        public string strLeftTop = "";
        public LColor colorLeftTop;
        public bool bLeftTopFlash;
    }
}
