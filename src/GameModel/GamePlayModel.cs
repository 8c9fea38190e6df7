/*
 * Plain data holders for the daily, PvM and PvP gameplay entry lists, each with an index, copy id,
 * name and description. The PvP entry adds start and end values and a background, and the PvM
 * entry a string background field.
 */
using Lockstep.Logic;
using EntityHelper;
using GameData;
using GFunc = Global.GlobalFunctionNew;
using libLockstep;
using Tableload;


namespace GameModel
{
    public class GamePlayDailyInfo
    {
        public int iIndex;
        public string sName;
        public int iCopyID;
        public string sDesc;
    }


    public class GamePlayPvmInfo
    {
        public int iIndex;
        public int iCopyID;
        public string sName;
        public string iBg;
        public string sDesc;
    }

    public class GamePlayPvPInfo
    {
        public int iIndex;
        public int iCopyID;
        public string sName;
        public long lStart;
        public long lEnd;
        public string sDesc;
        public string sBg;
    }
}
