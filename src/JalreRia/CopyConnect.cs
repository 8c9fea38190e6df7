/*
 * Value struct holding a copy's connection: ids, IP, port, match key and server id.
 */
namespace JalreRia
{
    public struct CopyConnect
    {
        public int nGroupID;
        public int nCopyID;
        public string strIP;
        public int nPort;
        public int nSceneID;
        public string strMatchKey;
        public int nServerID;
    }
}
