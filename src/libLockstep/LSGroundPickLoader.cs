using System;
using System.Collections.Generic;
using System.IO;

namespace GameData
{
    /// <summary>One cell of a ground pick grid: blocked or not, and its logic position.</summary>
    public struct LSPickInfo
    {
        public bool bBlocked;
        public LSVector vecPos;
    }

    /// <summary>
    /// Walkable grid of a scene: cell counts, the walk bounds and one LSPickInfo per cell
    /// (row by row). PickX/PickY are the cell size in logic units.
    /// </summary>
    public class LSPickDataHolder
    {
        public static int PickX = 5000;
        public static int PickY = 5000;

        public int uiXCount;
        public int uiYCount;
        public int m_nBoundLeft;
        public int m_nBoundRight;
        public int m_nBoundUp;
        public int m_nBoundDwon;
        public LSPickInfo[] m_arrPickInfo = new LSPickInfo[0];

        /// <summary>
        /// Reads the grid: int xCount, int yCount, int left, right, up, down bounds, then per cell
        /// a byte blocked flag and int x, int z (little-endian).
        /// </summary>
        public bool Read(BinaryReader reader)
        {
            try
            {
                uiXCount = reader.ReadInt32();
                uiYCount = reader.ReadInt32();
                m_nBoundLeft = reader.ReadInt32();
                m_nBoundRight = reader.ReadInt32();
                m_nBoundUp = reader.ReadInt32();
                m_nBoundDwon = reader.ReadInt32();
                if (uiXCount < 0 || uiYCount < 0)
                {
                    return false;
                }
                m_arrPickInfo = new LSPickInfo[uiXCount * uiYCount];
                for (int i = 0; i < m_arrPickInfo.Length; i++)
                {
                    m_arrPickInfo[i].bBlocked = reader.ReadByte() != 0;
                    m_arrPickInfo[i].vecPos = new LSVector(reader.ReadInt32(), 0, reader.ReadInt32());
                }
                return true;
            }
            catch (EndOfStreamException)
            {
                return false;
            }
        }
    }

    /// <summary>Loads the ground pick grids of scenes ("pickdata/&lt;asset&gt;") once each.</summary>
    public class LSGroundPickLoader
    {
        private static LSGroundPickLoader m_instance = null;
        private readonly Dictionary<string, LSPickDataHolder> m_dictPickData = new Dictionary<string, LSPickDataHolder>();

        public static LSGroundPickLoader Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new LSGroundPickLoader();
                }
                return m_instance;
            }
        }

        /// <summary>The grid of the scene asset, or null when it has none.</summary>
        public LSPickDataHolder GetPickData(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID))
            {
                return null;
            }
            LSPickDataHolder holder;
            if (m_dictPickData.TryGetValue(strAssetID, out holder))
            {
                return holder;
            }
            holder = null;
            UnityEngine.TextAsset asset = UnityEngine.Resources.Load("pickdata/" + strAssetID) as UnityEngine.TextAsset;
            if (asset != null && asset.bytes != null)
            {
                LSPickDataHolder data = new LSPickDataHolder();
                using (BinaryReader reader = new BinaryReader(new MemoryStream(asset.bytes)))
                {
                    if (data.Read(reader))
                    {
                        holder = data;
                    }
                }
            }
            if (holder == null)
            {
                LSLog.LogError("LSGroundPickLoader: no pick data for " + strAssetID);
            }
            m_dictPickData[strAssetID] = holder;
            return holder;
        }

        /// <summary>Cell size the loaded grids use (shared by every scene).</summary>
        public void SetPickRenderSetting()
        {
            LSPickDataHolder.PickX = Math.Max(1, LSPickDataHolder.PickX);
            LSPickDataHolder.PickY = Math.Max(1, LSPickDataHolder.PickY);
        }

        public void Clear()
        {
            m_dictPickData.Clear();
        }
    }
}
