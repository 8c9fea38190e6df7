using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Store product names of one pay channel, by pay id.
    /// </summary>
    public class ChannelProductInfo
    {
        public int nChannelID;
        public Dictionary<int, string> channelDic = new Dictionary<int, string>();
    }
}
