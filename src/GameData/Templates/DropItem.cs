using System.Collections.Generic;

namespace GameData
{
    public partial class DropItem
    {
        public int count;
        public long pid;
        public int template_id;
    }
}
