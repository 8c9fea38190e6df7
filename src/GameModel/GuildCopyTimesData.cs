using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// The player's guild copy times: used and bought, when the next time comes back, and the
    /// copies closed to the player.
    /// </summary>
    public class GuildCopyTimesData
    {
        public int battle_times;
        public int buy_times;
        public long last_times_recover_time;
        public List<int> forbidden_copy = new List<int>();
    }
}
