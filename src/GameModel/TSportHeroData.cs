namespace GameModel
{
	/// <summary>
	/// 青云竞技 - 选项卡选择的英雄数据结构
	/// </summary>
	public class TSportHeroData
	{
        public int template_id;									// 英雄模板id，即伙伴表的id
        public string name;											// 英雄名字
        public bool superHero;										// true表示限时英雄
        public int camp;											// 伙伴阵营
		public bool isFree;        

		public string atlas_bust;                                   // 上半身图的图床
        public string spr_bust;                                     // 上半身头像名
        public string atlas_icon;                                   // 头像图床
        public string spr_icon;                                     // 图标名字
		
		/// <summary>
		/// These selection flags are set by the caller, and this type only holds them. foucs_pos is
		/// the icon's slot in the selection box.
		/// </summary>
		public bool isOwn;											// 若过限制，是否拥有该英雄
		public bool isLocked;										// 战力不满
		public bool isForbid;										// 选择限制
		public int foucs_pos;										// 图标在选择框上的位置
	}
}
