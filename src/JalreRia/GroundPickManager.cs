using System.Collections.Generic;
using System.IO;
using GameData;
using libLockstep;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Walkable ground of a battle scene part (WorldManager.pickManager): the pick grid of the
    /// part's pick asset (blocked cells, cell positions), the walk bounds (the part's left and
    /// right bounds, the grid's up and down ones), blockers added by entities, and which cell
    /// each entity stands on. Positions are engine units (logic units / LSDataHelper.UNIT_RATE).
    /// </summary>
    public class GroundPickManager : IMsgPipe
    {
        private GroundPickInfo[,] m_arrPoint;
        private int m_nXCount = 0;
        private int m_nYCount = 0;
        private float m_fCellX = 0.5f;
        private float m_fCellZ = 0.5f;
        private float m_fOriginX = 0f;
        private float m_fOriginZ = 0f;

        private float m_fBoundL = float.MinValue;
        private float m_fBoundR = float.MaxValue;
        private float m_fBoundU = float.MaxValue;
        private float m_fBoundD = float.MinValue;

        private readonly Dictionary<EntityBase, List<GroundPickInfo>> m_dictBlocker = new Dictionary<EntityBase, List<GroundPickInfo>>();
        private readonly Dictionary<EntityBase, GroundPickInfo> m_dictStand = new Dictionary<EntityBase, GroundPickInfo>();

        #region 数据
        /// <summary>
        /// Reads the pick grid from the part's pick asset (a binary TextAsset); false without one,
        /// and every point then counts as free within the bounds.
        /// </summary>
        public bool ParsePickData(Object obj)
        {
            ClearInfo();
            TextAsset asset = obj as TextAsset;
            if (asset == null || asset.bytes == null)
                return false;
            LSPickDataHolder holder = new LSPickDataHolder();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(asset.bytes)))
            {
                if (!holder.Read(reader))
                    return false;
            }
            return ParsePickData(holder);
        }

        public bool ParsePickData(LSPickDataHolder holder)
        {
            ClearInfo();
            if (holder == null)
                return false;
            m_nXCount = holder.uiXCount;
            m_nYCount = holder.uiYCount;
            m_fCellX = LSPickDataHolder.PickX / LSDataHelper.UNIT_RATE;
            m_fCellZ = LSPickDataHolder.PickY / LSDataHelper.UNIT_RATE;
            m_fBoundL = holder.m_nBoundLeft / LSDataHelper.UNIT_RATE;
            m_fBoundR = holder.m_nBoundRight / LSDataHelper.UNIT_RATE;
            m_fBoundU = holder.m_nBoundUp / LSDataHelper.UNIT_RATE;
            m_fBoundD = holder.m_nBoundDwon / LSDataHelper.UNIT_RATE;

            m_arrPoint = new GroundPickInfo[m_nYCount, m_nXCount];
            for (int i = 0; i < m_nYCount; ++i)
            {
                for (int j = 0; j < m_nXCount; ++j)
                {
                    int index = i * m_nXCount + j;
                    GroundPickInfo info = new GroundPickInfo();
                    if (index < holder.m_arrPickInfo.Length)
                    {
                        LSPickInfo src = holder.m_arrPickInfo[index];
                        info.bBlocked = src.bBlocked;
                        info.vecPos = new Vector3(src.vecPos.x / LSDataHelper.UNIT_RATE, 0f, src.vecPos.z / LSDataHelper.UNIT_RATE);
                    }
                    info.entityList = new List<EntityBase>();
                    m_arrPoint[i, j] = info;
                }
            }
            if (m_nXCount > 0 && m_nYCount > 0)
            {
                m_fOriginX = m_arrPoint[0, 0].vecPos.x;
                m_fOriginZ = m_arrPoint[0, 0].vecPos.z;
            }
            return true;
        }

        public void ClearInfo()
        {
            m_arrPoint = null;
            m_nXCount = 0;
            m_nYCount = 0;
            m_dictBlocker.Clear();
            m_dictStand.Clear();
        }

        public void Update()
        {
        }

        public override void Destroy()
        {
            ClearInfo();
            base.Destroy();
        }
        #endregion

        #region 边界
        /// <summary>The part's walk bounds left and right (bNow: at once).</summary>
        public void SetBoundMode(float fLeft, float fRight, bool bNow = true)
        {
            if (!bNow)
                return;
            m_fBoundL = Mathf.Min(fLeft, fRight);
            m_fBoundR = Mathf.Max(fLeft, fRight);
        }

        /// <summary>Walk bounds cut to the camera's view while the map is pushed.</summary>
        public void SetBoundVCute(float fLeft, float fRight)
        {
            SetBoundMode(fLeft, fRight, true);
        }

        public bool PointInBoundH(float fX, float fZ)
        {
            return fX >= m_fBoundL && fX <= m_fBoundR && fZ >= m_fBoundD && fZ <= m_fBoundU;
        }

        /// <summary>The point moved inside the walk bounds.</summary>
        public Vector3 FormatWalkBoundVec(Vector3 vec)
        {
            if (m_fBoundL <= m_fBoundR)
                vec.x = Mathf.Clamp(vec.x, m_fBoundL, m_fBoundR);
            if (m_fBoundD <= m_fBoundU)
                vec.z = Mathf.Clamp(vec.z, m_fBoundD, m_fBoundU);
            return vec;
        }

        /// <summary>A free point near (fX, fZ) inside the bounds (where a hero walks in).</summary>
        public Vector3 GetGoToMapWalkPoint(float fX, float fZ)
        {
            Vector3 vec = FormatWalkBoundVec(new Vector3(fX, 0f, fZ));
            if (!PointBeBlocked(ref vec))
                return vec;
            for (int r = 1; r < Mathf.Max(m_nXCount, m_nYCount); ++r)
            {
                for (int dx = -r; dx <= r; ++dx)
                {
                    for (int dz = -r; dz <= r; ++dz)
                    {
                        Vector3 test = FormatWalkBoundVec(new Vector3(vec.x + dx * m_fCellX, 0f, vec.z + dz * m_fCellZ));
                        if (!PointBeBlocked(ref test))
                            return test;
                    }
                }
            }
            return vec;
        }
        #endregion

        #region 阻挡
        public GroundPickInfo GetPointInfo(int nIndexX, int nIndexY)
        {
            if (m_arrPoint == null || nIndexX < 0 || nIndexY < 0 || nIndexX >= m_nXCount || nIndexY >= m_nYCount)
                return null;
            return m_arrPoint[nIndexY, nIndexX];
        }

        /// <summary>Grid cell of a point; false (and the nearest cell) when it lies off the grid.</summary>
        public bool PointToIndex(Vector3 vec, out int nIndexX, out int nIndexY)
        {
            nIndexX = m_fCellX != 0f ? Mathf.FloorToInt((vec.x - m_fOriginX) / m_fCellX + 0.5f) : 0;
            nIndexY = m_fCellZ != 0f ? Mathf.FloorToInt((vec.z - m_fOriginZ) / m_fCellZ + 0.5f) : 0;
            bool bIn = nIndexX >= 0 && nIndexY >= 0 && nIndexX < m_nXCount && nIndexY < m_nYCount;
            nIndexX = Mathf.Clamp(nIndexX, 0, Mathf.Max(0, m_nXCount - 1));
            nIndexY = Mathf.Clamp(nIndexY, 0, Mathf.Max(0, m_nYCount - 1));
            return bIn;
        }

        private bool CellBlocked(float fX, float fZ)
        {
            if (m_arrPoint == null)
                return false;
            int x, y;
            if (!PointToIndex(new Vector3(fX, 0f, fZ), out x, out y))
                return true;
            return m_arrPoint[y, x].bBlocked;
        }

        /// <summary>True when the point is off the walk bounds or on a blocked cell.</summary>
        public bool PointBeBlocked(ref Vector3 vec)
        {
            return PointBeBlocked(ref vec.x, ref vec.z);
        }

        public bool PointBeBlocked(ref float fX, ref float fZ)
        {
            if (!PointInBoundH(fX, fZ))
                return true;
            return CellBlocked(fX, fZ);
        }

        /// <summary>Only the grid's blocked cells count, not the walk bounds.</summary>
        public bool PointBeBlockedNoBound(ref float fX, ref float fZ)
        {
            return CellBlocked(fX, fZ);
        }

        /// <summary>
        /// Whether a move from cur to next may go on along x and along z; a blocked target is
        /// tried one axis at a time.
        /// </summary>
        public void TestCanGo(ref Vector3 cur, ref Vector3 next, out bool bCanX, out bool bCanZ)
        {
            // One standing off the bounds (a stage's monster placed outside the view) walks in
            // freely.
            if (!PointBeBlocked(ref next) || !PointInBoundH(cur.x, cur.z))
            {
                bCanX = true;
                bCanZ = true;
                return;
            }
            Vector3 onlyX = new Vector3(next.x, next.y, cur.z);
            Vector3 onlyZ = new Vector3(cur.x, next.y, next.z);
            bCanX = !PointBeBlocked(ref onlyX);
            bCanZ = !PointBeBlocked(ref onlyZ);
        }

        /// <summary>Ground height under the point (the grid is flat: 0); the point's y is set to it.</summary>
        public float CalculatePointHeigh(ref Vector3 vec)
        {
            vec.y = 0f;
            return 0f;
        }

        /// <summary>
        /// Adds (or removes) the cells around an entity as blocked: nBlockX / nBlockZ cells on each
        /// side of the cell it stands on; one without a block size (a character) blocks nothing.
        /// </summary>
        public void AddBlocker(EntityBase entity, int nBlockX, int nBlockZ, bool bAdd)
        {
            if (entity == null)
                return;
            List<GroundPickInfo> cells;
            if (m_dictBlocker.TryGetValue(entity, out cells))
            {
                for (int i = 0; i < cells.Count; ++i)
                    cells[i].bBlocked = false;
                m_dictBlocker.Remove(entity);
            }
            if (!bAdd || m_arrPoint == null || (nBlockX <= 0 && nBlockZ <= 0))
                return;
            int cx, cy;
            PointToIndex(entity.GetPos(), out cx, out cy);
            cells = new List<GroundPickInfo>();
            for (int y = cy - nBlockZ; y <= cy + nBlockZ; ++y)
            {
                for (int x = cx - nBlockX; x <= cx + nBlockX; ++x)
                {
                    GroundPickInfo info = GetPointInfo(x, y);
                    if (info == null || info.bBlocked)
                        continue;
                    info.bBlocked = true;
                    cells.Add(info);
                }
            }
            m_dictBlocker[entity] = cells;
        }

        /// <summary>Keeps which cell an entity stands on (the cell's entity list).</summary>
        public void CheckGroundEntity(EntityBase entity)
        {
            if (entity == null || m_arrPoint == null)
                return;
            int x, y;
            PointToIndex(entity.GetPos(), out x, out y);
            GroundPickInfo cell = GetPointInfo(x, y);
            GroundPickInfo old;
            if (m_dictStand.TryGetValue(entity, out old))
            {
                if (old == cell)
                    return;
                old.entityList.Remove(entity);
            }
            if (cell == null)
            {
                m_dictStand.Remove(entity);
                return;
            }
            cell.entityList.Add(entity);
            cell.nEntityID = entity.ObjectID;
            m_dictStand[entity] = cell;
        }
        #endregion
    }
}
