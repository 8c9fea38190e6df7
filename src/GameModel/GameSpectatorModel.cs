/*
 * Caches lobby room units per LobbyRoomType for the spectator view. UpdateRoomList refills the
 * cached list of one type from the server room groups of that type. GetListByLobbyType returns the
 * cached list, narrowed by FreeBattleType through the match module data except for the secret-area
 * type. Replay lists are forwarded to lobbyRoomModel.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using GameData;

namespace GameModel
{
    public class GameSpectatorModel : ModelData
    {
        
        public override bool Initialize()
        {
            return base.Initialize();
        }
        public override void Finalized()
        {
            base.Finalized();
        }
        public override void Clear()
        {
            base.Clear();
            // The dictionary is emptied but kept, so later updates can add to it again.
            if (dic != null)
                dic.Clear();
        }

        public void UpdateRoomList(LobbyRoomType lType, List<protocol.LobbyRoomInfo> list)
        {
            List<protocol.LobbyRoomUnitInfo> curList = null;
            // The cached list object is created once per type and then reused, so a list handed
            // out earlier by GetListByLobbyType without filtering sees this refill.
            if (!dic.TryGetValue(lType, out curList))
            {
                curList = new List<protocol.LobbyRoomUnitInfo>();
                dic.Add(lType, curList);
            }

            curList.Clear();
            for(int i=0;i<list.Count;++i)
            {
                protocol.LobbyRoomInfo item = list[i];
                if (item.room_type == (int)lType)
                {
                    for (int j = 0; j < item.info.Count; j++)
                    {
                        curList.Add(item.info[j]);
                    }
                }
            }
        }

        public List<protocol.LobbyRoomUnitInfo> GetListByLobbyType(LobbyRoomType lType, FreeBattleType bType)
        {
            List<protocol.LobbyRoomUnitInfo> list = null;
            // Gives null, not an empty list, for a type that has not been updated since creation
            // or the last Clear.
            if (!dic.TryGetValue(lType, out list))
                return list;

            switch (lType)
            {
                // Secret-area rooms are returned unfiltered whatever bType is.
                case LobbyRoomType.Lobby_SecretArea:
                    return list;
            }

            if (bType == FreeBattleType.RandomPlayer)
            {
                // This returns the cached list itself rather than a copy.
                return list;
            }
            else
            {
                // Sigle_Plalyer keeps only 1v1 matches and MultiPlayer keeps only MNM; any other bType
                // gives an empty list.
                List<protocol.LobbyRoomUnitInfo> curList = new List<protocol.LobbyRoomUnitInfo>();
                for (int i = 0; i < list.Count; ++i)
                {
                    // The match type is looked up from each unit's match_id.
                    MatchType matchType = (MatchType)DataLayer.Instance.matchModuleData.GetTypeByMatchId(list[i].match_id);
                    if (bType == FreeBattleType.Sigle_Plalyer && matchType == MatchType.MatchType_1v1)
                        curList.Add(list[i]);
                    else if (bType == FreeBattleType.MultiPlayer && matchType == MatchType.MatchType_MNM)
                        curList.Add(list[i]);
                }

                return curList;
            }
        }
        /// <summary>
        /// 获取本地回放列表
        /// </summary>
        public List<ReplayWatchUnitInfo> GetReplayVideo(EVideoListType lType, MatchType mType = (MatchType)(-1))
        {
            return ModelLayer.Instance.lobbyRoomModel.GetReplayWatchListByType(lType, mType);
        }

        private Dictionary<LobbyRoomType, List<protocol.LobbyRoomUnitInfo>> dic = new Dictionary<LobbyRoomType, List<protocol.LobbyRoomUnitInfo>>();
    }
}
