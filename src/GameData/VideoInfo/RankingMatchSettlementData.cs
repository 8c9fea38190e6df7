using tsf4g_tdr_csharp;

namespace GameData.VideoInfo
{
    /// <summary>
    /// The result saved at the end of a recorded ranking match (TDR layout: winning camp, then
    /// duration in seconds).
    /// </summary>
    public class RankingMatchSettlementData
    {
        public int nWinCamp;
        public int nDuration;

        public TdrError.ErrorType pack(ref TdrWriteBuf buf)
        {
            TdrError.ErrorType ret = buf.writeInt32(nWinCamp);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return ret;
            }
            return buf.writeInt32(nDuration);
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf buf)
        {
            TdrError.ErrorType ret = buf.readInt32(ref nWinCamp);
            if (ret != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return ret;
            }
            return buf.readInt32(ref nDuration);
        }
    }
}
