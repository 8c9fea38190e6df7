using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A prize (drop) the player got, with the items it shows.
    /// </summary>
    public class PrizeInfoData
    {
        public List<protocol.PrizeShowItem> prize_show_item = new List<protocol.PrizeShowItem>();

        public static void AddData(protocol.PrizeInfo info, out PrizeInfoData data)
        {
            data = new PrizeInfoData();
            if (info != null && info.prize_show_item != null)
                data.prize_show_item.AddRange(info.prize_show_item);
        }
    }
}
