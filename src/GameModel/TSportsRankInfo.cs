/*
 * Holds one leaderboard record as settable properties with no logic of its own.
 */
namespace GameModel
{
	// 青云竞技-排行榜记录
	public class TSportsRankInfo
	{
		public long buddy_guid { get; set; }
		public int buddy_template_id { get; set; }
		public int fashion { get; set; }
		public int id { get; set; }
		public string name { get; set; }
		public int rank { get; set; }
		public int score { get; set; }
		public string server_info { get; set; }
		public long timestamp { get; set; }
		public long user_id { get; set; }
		public int godWeaponId { get; set; }
        public int godWeaponGrade { get; set; }
    }
}
