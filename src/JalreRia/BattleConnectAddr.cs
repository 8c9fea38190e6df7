/*
 * Battle connection details held in a value struct, copied whole on assignment.
 */
namespace JalreRia
{
    public struct BattleConnectAddr
    {
        public int matchmaking_id;
        public string strIP;
        public string strMatchKey;
        public int nPort;

        /// <summary>
        /// A second address and port, apart from strIP and nPort above.
        /// </summary>
        public string center_server_ip;
        public int center_server_port;
        public int nServerID;
        public int sync_server_area;
        public long battle_room_id;
    }
}
