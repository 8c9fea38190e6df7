/*
 * Holds server data for offline PK. An OfflinePkInfo is created on the first non-null UpdateData
 * and fed by the three overloads, and the current matrix info is stored separately.
 * IsInitServerData reports whether any such update has run, and GetMyOfflinePkRank reads through
 * m_offlinePkInfo, so it needs that update first. The red-point check combines m_pkFengshenbang
 * with the season state from TSportsModel.
 */
using System.Collections.Generic;
using protocol;
using GameData;

namespace GameModel
{
    public class OfflinePkModuleModel : ModelData
    {
        public AsyncPlayerInfo m_curPkAsyncPlayerInfo = null;

        public List<PrizeShowItem> settlePrizeShowList = null;

        public bool m_pkFengshenbang;

        #region 是否已初始化
        public bool IsInitServerData()
        {
            return m_offlinePkInfo != null;
        }
        #endregion

        #region 更新data
        public void UpdateMatrixData(MatrixInfo data)
        {
            // Stored as given, null included.
            m_curMatrixInfo = data;
        }

        public void UpdateData(AsyncInfo data)
        {
            if (data == null)
            {
                LSLog.LogError("no OfflinePkModule data");
                return;
            }
            // The holder is created on the first non-null update, and null data only logs while
            // leaving any existing holder as it is.
            if (m_offlinePkInfo == null)
            {
                m_offlinePkInfo = new OfflinePkInfo();
            }
            m_offlinePkInfo.UpdateData(data);
        }

        public void UpdateData(List<AsyncPlayer> data)
        {
            if (data == null)
            {
                LSLog.LogError("no OfflinePkModule data");
                return;
            }
            if (m_offlinePkInfo == null)
            {
                m_offlinePkInfo = new OfflinePkInfo();
            }
            m_offlinePkInfo.UpdateData(data);
        }

        public void UpdateData(List<AsyncReport> data)
        {
            if (data == null)
            {
                LSLog.LogError("no OfflinePkModule data");
                return;
            }
            if (m_offlinePkInfo == null)
            {
                m_offlinePkInfo = new OfflinePkInfo();
            }
            m_offlinePkInfo.UpdateData(data);
        }

        public MatrixInfo GetPkMatrixInfo()
        {
            return m_curMatrixInfo;
        }

        public OfflinePkInfo GetPkInfo()
        {
            return m_offlinePkInfo;
        }

        public int GetMyOfflinePkRank()
        {
            // m_offlinePkInfo is null until an UpdateData overload receives non-null data or after
            // Clear, so IsInitServerData should be checked first.
            return m_offlinePkInfo.nMyRank;
        }
        #endregion

        #region 方法
        public override void Clear()
        {
            // Drops the PK info and current opponent, but m_curMatrixInfo, settlePrizeShowList and
            // m_pkFengshenbang keep their values.
            m_offlinePkInfo = null;
            m_curPkAsyncPlayerInfo = null;
        }
        #endregion

        public bool RedPointJingji()
        {
            return m_pkFengshenbang || GetTSportsNotice();
        }

        public bool GetTSportsNotice()
        {
            TSportsModel model = ModelLayer.Instance.tsportsModel;
            TSportsState state = model.GetTSportsState();
            // Returns true only when the season system is open and the state is processing or
            // about to start.
            if (ModelLayer.Instance.systemOpenModel.IsSystemOpen((int)SystemOpenID.eSystemOpen_Saiji) &&
            (state == TSportsState.TS_Processing || state == TSportsState.TS_WillStart))
            {//开启系统后，tips与起号状态有关  
                return true;
            }
            return false;
        }


        #region 数据

        OfflinePkInfo m_offlinePkInfo = null;
        MatrixInfo m_curMatrixInfo = null;

        #endregion
    }
}
