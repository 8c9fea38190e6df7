using System.Collections.Generic;

namespace GameData
{
    public partial class BuddyAct
    {
        public string strSwopAudio;
        public List<int> list_randomAct;
        public List<int> list_randomAudio;
        public string strSwopAct;
    }
}
