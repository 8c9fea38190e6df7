/*
 * Holds strSwopAct and strSwopAudio strings, plus lists of random action and audio names.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class BuddyAct
    {
        public string strSwopAudio;
        public List<string> list_randomAct;
        public List<string> list_randomAudio;
        public string strSwopAct;
    }
}
