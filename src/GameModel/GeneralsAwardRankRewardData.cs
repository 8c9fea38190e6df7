/*
 * Describes a reward tier for a band of ranks. lastRank is set by GeneralsAwardData while it
 * builds the list and holds the rank of the previous tier, so a tier covers lastRank+1 through
 * rank. The string methods format that band and its reward items for display, with colours taken
 * from the shared rank colour array.
 */
using System.Collections.Generic;
using GameData;
using protocol;

namespace GameModel
{
	public class GeneralsAwardRankRewardData : DataBase
	{
		public int lastRank;
		public int rank;

		public List<ItemData> rewards;

		public static void AddData(LimitingTableDataRankReward arg, out GeneralsAwardRankRewardData outData)
		{
			GeneralsAwardRankRewardData data = new GeneralsAwardRankRewardData();
			data.rank = arg.rank;
			data.rewards = ItemData.UnpackItemDatas(arg.reward);
			outData = data;
		}

		public string GetRewardString()
		{
			string reward = "";
			for (int i = 0; i < rewards.Count; i++)
			{
				ItemData itemData = rewards[i];
				// Each item is written in colour as its name, "x" and count; items are joined by
				// "、" with no trailing separator.
				reward += Languagedata.AppendString(UseColor.ColorRankArrayStr[4],itemData.m_strName,UseColor.ColorRankArrayStr[5],"x",itemData.count);
				if(i != rewards.Count - 1)
				{
					reward += "、";
				}
			}

			return reward;
		}

		public string GetRankString()
		{
			string rankStr = "";
			// Example: lastRank 3 and rank 10 give "4-10", while lastRank 0 and rank 1 give "1".
			if (rank - lastRank <= 1)
			{
				rankStr = rank.ToString();
			}
			else
			{
				rankStr = (lastRank + 1) + "-" + rank;
			}

			return rankStr;
		}
        
		public string GetRankColor(int rank)
		{
			string colorStr = "";
			// Ranks 1 to 3 take the first three colours; any other value, including 0 or a
			// negative, takes the fourth.
			if (rank == 1)
			{
				colorStr = UseColor.ColorRankArrayStr[0];
			}
			else if (rank == 2)
			{
				colorStr = UseColor.ColorRankArrayStr[1];
			}
			else if (rank == 3)
			{
				colorStr = UseColor.ColorRankArrayStr[2];
			}
			else
			{
				colorStr = UseColor.ColorRankArrayStr[3];
			}

			return colorStr;
		}

		LanguageData Languagedata
		{
			get { return DataLayer.Instance.languageData; }
		}
		
	}
}
