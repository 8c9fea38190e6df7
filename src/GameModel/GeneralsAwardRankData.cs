/*
 * Turns one server ranking row into a GeneralsAwardRankData by copying player id, nickname, rank,
 * score and server id one to one; AddData always hands back a new instance through its out
 * parameter.
 */
using System;
using GameData;
using protocol;

namespace GameModel
{
	public class GeneralsAwardRankData : DataBase
	{
		public Int64 userID;           //玩家ID
		public string nickName;     //玩家名字	
		public int rank;            //玩家名次
		public int score;           //玩家分数
		public int serverId;		//区服ID

		public static void AddData(LimitingTableRankItem arg, out GeneralsAwardRankData outData)
		{
			GeneralsAwardRankData data = new GeneralsAwardRankData();
            
			data.userID = arg.player_id;
			data.nickName = arg.nickname;
			data.rank = arg.rank;
			data.score = arg.score;
			data.serverId = arg.server_id;
            
			outData = data;
		}
    }
}
