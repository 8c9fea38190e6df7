/*
 * Holds the ground grid of a city scene and answers movement queries against it. ParsePickData
 * turns a loaded LSPickDataHolder into a [row, column] array of cells, each with a scaled centre,
 * a blocked flag and two entity lists, and also sets the walk bounds and the grid bounds.
 * PointToIndex maps world x and z to cell indexes; the column index grows as x falls from
 * boundLeft and the row index grows as z falls from boundUp. The blocking tests, FixNextPos and
 * the TestCanGo variants are built on PointToIndex. SetEntityArea registers entities over a block
 * of cells, so that CheckGroundEntity can message them when another entity stands on one of those
 * cells.
 */
using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;

namespace JalreRia
{
    public class CityGroundPickManager : IMsgPipe
    {
        /// <summary>
        /// The loaded asset data. CalculatePointNotBlockZ uses the parsed row count rather than
        /// this field.
        /// </summary>
        private LSPickDataHolder pickData;
        /// <summary>
        /// Movement limits: L is the largest allowed x, R the smallest, U the largest z and D the
        /// smallest. They start equal to the grid bounds, and SetBoundH can later change L and R.
        /// </summary>
        private int walkBoundL;
        private int walkBoundR;
        private int walkBoundU;
        private int walkBoundD;

        /// <summary>
        /// Column and row counts of the grid. ClearInfo leaves them as they are.
        /// </summary>
        private int x_count = 0;
        private int y_count = 0;
        /// <summary>
        /// Cell size in world units. ParsePickData overwrites these defaults from LSPickDataHolder.
        /// </summary>
        public int PickX = 2000;
        public int PickY = 2000;

        //  寻路边界值
        public int boundLeft;
        /// <summary>
        /// Grid extents used by PointToIndex. SetBoundH never changes these, so narrowing the walk
        /// bounds does not shift cell indexes.
        /// </summary>
        public int boundRight;
        public int boundUp;
        public int boundDown;

        /// <summary>
        /// Scratch cell used by TestOutBound. ClearInfo resets it.
        /// </summary>
        CityGroundPickInfo infoTemp;
        CityGroundPickInfo[,] arrPickPoint;

        public int WalkBoundL
        {
            get { return walkBoundL; }
        }
        public int WalkBoundR
        {
            get { return walkBoundR; }
        }
        public int WalkBoundU
        {
            get { return walkBoundU; }
        }
        public int WalkBoundD
        {
            get { return walkBoundD; }
        }

        public CityGroundPickInfo[,] ArrPickPoint
        {
            get { return arrPickPoint; }
        }

        public void ParsePickData(string strAssetID)
        {
            // The parse result is ignored, so the render setting is applied even when the holder
            // is null.
            pickData = LSGroundPickLoader.Instance.GetPickData(strAssetID);
            ParsePickData(pickData);

            LSGroundPickLoader.Instance.SetPickRenderSetting();
        }

        public bool ParsePickData(LSPickDataHolder pick_data)
        {
            // Clearing first means a null holder leaves no grid, and GetPointInfo then returns
            // null. The counts keep their earlier values.
            ClearInfo();
            if (pick_data == null)
                return false;

            x_count = pick_data.uiXCount;
            y_count = pick_data.uiYCount;
            PickX = LSPickDataHolder.PickX;
            PickY = LSPickDataHolder.PickY;

            // 解析寻路边界WalkBoundL
            walkBoundL = pick_data.m_nBoundLeft * (10000 / LSDefine.LS_THOUSAND_RATE);
            walkBoundR = pick_data.m_nBoundRight * (10000 / LSDefine.LS_THOUSAND_RATE);
            walkBoundU = pick_data.m_nBoundUp * (10000 / LSDefine.LS_THOUSAND_RATE);
            walkBoundD = pick_data.m_nBoundDwon * (10000 / LSDefine.LS_THOUSAND_RATE);

            // 解析寻路边界boundLeft
            boundLeft = pick_data.m_nBoundLeft * (10000 / LSDefine.LS_THOUSAND_RATE);
            boundRight = pick_data.m_nBoundRight * (10000 / LSDefine.LS_THOUSAND_RATE);
            boundUp = pick_data.m_nBoundUp * (10000 / LSDefine.LS_THOUSAND_RATE);
            boundDown = pick_data.m_nBoundDwon * (10000 / LSDefine.LS_THOUSAND_RATE);

            // 解析阻挡数据
            arrPickPoint = new CityGroundPickInfo[y_count, x_count];
            LSPickInfo SinglePickInfo;
            CityGroundPickInfo tempSinglePointToPointInfo;
            for (int i = 0; i < y_count; i++)
            {
                for (int j = 0; j < x_count; j++)
                {
                    tempSinglePointToPointInfo = new CityGroundPickInfo();
                    SinglePickInfo = pick_data.m_arrPickInfo[i * x_count + j];
                    tempSinglePointToPointInfo.blocked = SinglePickInfo.bBlocked;
                    // Only x and z are scaled; y keeps the value it takes from LSVector.Zero.
                    tempSinglePointToPointInfo.vecPos = LSVector.Zero;
                    tempSinglePointToPointInfo.vecPos.x = SinglePickInfo.vecPos.x * (10000 / LSDefine.LS_THOUSAND_RATE);
                    tempSinglePointToPointInfo.vecPos.z = SinglePickInfo.vecPos.z * (10000 / LSDefine.LS_THOUSAND_RATE);

                    // Each cell gets its own lists, so entity registration is tracked per cell.
                    tempSinglePointToPointInfo.entityList = new List<CityEntity>();
                    tempSinglePointToPointInfo.entitySecondList = new List<CityEntity>();

                    arrPickPoint[i, j] = tempSinglePointToPointInfo;
                }
            }

            return true;
        }

        public void MissileCanGo(ref LSVector reCurPos, ref LSVector reNextPos, out bool bCanX, out bool bCanY)
        {
            // When the current position is inside the walk bounds, both axes are allowed without
            // looking at the grid.
            if (!PointInBoundH(reCurPos.x, reCurPos.z))
            {
                if (PointBeBlockedNoBound(ref reNextPos.x, ref reNextPos.z))
                {
                    bCanX = !PointBeBlockedNoBound(ref reNextPos.x, ref reCurPos.z);
                    bCanY = !PointBeBlockedNoBound(ref reCurPos.x, ref reNextPos.z);

                    // Each single-axis move is free but the diagonal target is blocked, so both
                    // axes are stopped rather than picking one.
                    if (bCanX && bCanY)
                    {
                        bCanX = false;
                        bCanY = false;
                    }
                }
                else
                {
                    // The Ref variants return false in every branch, so both axes stay allowed.
                    // They only pull reNextPos back onto a bound that the current position has
                    // already crossed.
                    bCanX = !PointBeBlockedBoundXRef(ref reCurPos.x, ref reNextPos.x);
                    bCanY = !PointBeBlockedBoundZRef(ref reCurPos.z, ref reNextPos.z);
                }
            }
            else
            {
                bCanX = true;
                bCanY = true;
            }
        }

        public bool TestOutBound(ref LSVector vecFinalPos)
        {
            // Clamps to the walk bounds and snaps to the centre of the containing cell. The return
            // value is that cell's blocked flag.
            if (vecFinalPos.x > walkBoundL)
            {
                vecFinalPos.x = walkBoundL;
            }
            else if (vecFinalPos.x < walkBoundR)
            {
                vecFinalPos.x = walkBoundR;
            }

            if (vecFinalPos.z > walkBoundU)
            {
                vecFinalPos.z = walkBoundU;
            }
            else if (vecFinalPos.z < walkBoundD)
            {
                vecFinalPos.z = walkBoundD;
            }

            int nIndexX = 0;
            int nIndexY = 0;
            PointToIndex(vecFinalPos.x, vecFinalPos.z, out nIndexX, out nIndexY);
            infoTemp = GetPointInfo(nIndexX, nIndexY);
            vecFinalPos.x = infoTemp.vecPos.x;
            vecFinalPos.z = infoTemp.vecPos.z;

            return infoTemp.blocked;
        }

        public bool TestCanGo(ref LSVector reNextPos)
        {
            if (PointBeBlocked(ref reNextPos))
            {
                return false;
            }

            return true;
        }

        public void FixNextPos(ref LSVector reCurPos, ref LSVector reNextPos)
        {
            // Walks from reCurPos toward reNextPos and samples points every 1000 units of fDis.
            // Each sample is reCurPos + vecDir * fDis / 10000.
            LSVector vecCurPos = (reNextPos - reCurPos);
            long distance = vecCurPos.magnitude;
            LSVector vecDir = vecCurPos.normalized;
            long fDis = 0;
            LSVector vecLast = reCurPos;
            LSVector vecNew;
            while (fDis < distance)
            {
                fDis += 1000;
                // The loop ends only here or at the break. For a distance of 3500, the samples are
                // 1000, 2000 and 3000, and the return comes at 4000. The target itself is never
                // sampled, and returning here leaves reNextPos unchanged and skips the clamp
                // below.
                if (fDis >= distance)
                {
                    return;
                }

                vecNew = reCurPos + vecDir * fDis / 10000;
                if (PointBeBlocked(ref vecNew))
                {
                    // The target becomes the last free sample, or reCurPos when the first sample
                    // is already blocked.
                    reNextPos = vecLast;
                    break;
                }

                vecLast = vecNew;
            }

            // This clamp is reached only after the break, or when the distance is zero or
            // negative.
            if (reNextPos.x > walkBoundL)
            {
                reNextPos.x = walkBoundL;
            }
            else if (reNextPos.x < walkBoundR)
            {
                reNextPos.x = walkBoundR;
            }

            if (reNextPos.z > walkBoundU)
            {
                reNextPos.z = walkBoundU;
            }
            else if (reNextPos.z < walkBoundD)
            {
                reNextPos.z = walkBoundD;
            }
        }

        public void TestCanGo(ref LSVector reCurPos, ref LSVector reNextPos, out bool bCanX, out bool bCanY)
        {
            if (!PointInBoundH(reCurPos.x, reCurPos.z))
            {
                // Outside the walk bounds, the grid is checked without bounds. If the target is
                // free, the non-Ref bound tests refuse a step that does not head back inside.
                if (PointBeBlockedNoBound(ref reNextPos.x, ref reNextPos.z))
                {
                    bCanX = !PointBeBlockedNoBound(ref reNextPos.x, ref reCurPos.z);
                    bCanY = !PointBeBlockedNoBound(ref reCurPos.x, ref reNextPos.z);

                    if (bCanX && bCanY)
                    {
                        bCanX = false;
                        bCanY = false;
                    }
                }
                else
                {
                    bCanX = !PointBeBlockedBoundX(ref reCurPos.x, ref reNextPos.x);
                    bCanY = !PointBeBlockedBoundZ(ref reCurPos.z, ref reNextPos.z);
                }
            }
            else
            {
                if (PointBeBlocked(ref reNextPos))
                {
                    // Inside the bounds, each single-axis move must have a free end cell and no
                    // blocked cell between the start and end along that axis.
                    bCanX = !PointBeBlocked(ref reNextPos.x, ref reCurPos.z);
                    bCanY = !PointBeBlocked(ref reCurPos.x, ref reNextPos.z);

                    if (bCanX) bCanX = ! BeBlockedBetweenTwoPoints(reCurPos.x, reNextPos.x, reCurPos.z, true);
                    if (bCanY) bCanY = ! BeBlockedBetweenTwoPoints(reCurPos.z, reNextPos.z, reCurPos.x, false);

                    // Both single-axis moves are possible but the diagonal cell is blocked, so
                    // both are cancelled.
                    if (bCanX && bCanY)
                    {
                        bCanX = false;
                        bCanY = false;
                    }
                    
                }
                else
                { 
                    // When the target cell is free, the whole rectangle of cells between start and
                    // target must also be free.
                    if(BeBlockedBetweenTwoPoints(ref reCurPos,ref reNextPos))
                    {
                        bCanX = false;
                        bCanY = false;
                    }
                    else
                    {
                        bCanX = true;
                        bCanY = true;
                    }
                   
                }
            }            
        }

        // bXDir x轴的方向是否改变 cur和next中必有一个与other相同
        private bool BeBlockedBetweenTwoPoints(long cur,long next,long other, bool bXDir)
        {
            // Converts both ends to indexes along the moving axis while the other axis stays
            // fixed. Only the cells strictly between the two ends are checked.
            int cur_i = 0, next_i = 0, other_j = 0;

            if (bXDir)
            {
                PointToIndex(cur, other, out cur_i, out other_j);
                PointToIndex(next, other, out next_i, out other_j);
            }
            else
            {
                PointToIndex(other, cur, out other_j, out cur_i);
                PointToIndex(other, next, out other_j, out next_i);
            }
            

            int min_index = cur_i > next_i ? next_i : cur_i;
            int max_index = cur_i > next_i ? cur_i : next_i;

            // With index 3 to index 7, the check covers 4, 5 and 6. Adjacent or equal cells skip
            // the loop and count as unblocked.
            min_index++;

            for (int i = min_index; i < max_index; i++)
            {
                if (bXDir)
                {
                    if (GetPointInfo(i, other_j).blocked)
                        return true;
                }
                else
                {
                    if (GetPointInfo(other_j, i).blocked)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the inclusive rectangle of cells spanned by both points, including the start
        /// cell. From (2,5) to (4,6) it tests columns 2 to 4 across rows 5 to 6, which is six
        /// cells.
        /// </summary>
        private bool BeBlockedBetweenTwoPoints(ref LSVector reCurPos, ref LSVector reNextPos)
        {
            int cur_i = 0, cur_j = 0, next_i = 0, next_j = 0;
            PointToIndex(reCurPos.x, reCurPos.z, out cur_i, out cur_j);
            PointToIndex(reNextPos.x, reNextPos.z, out next_i, out next_j);

            // A move within one cell on both axes is treated as unobstructed without any lookup.
            if (Math.Abs(cur_i - next_i) <= 1 && Math.Abs(cur_j - next_j) <= 1)
                return false;

            int min_i = 0;
            int max_i = 0;
            int min_j = 0;
            int max_j = 0;

            if (cur_i > next_i)
            {
                min_i = next_i;
                max_i = cur_i;
            }
            else
            {
                min_i = cur_i;
                max_i = next_i;
            }

            if (cur_j > next_j)
            {
                min_j = next_j;
                max_j = cur_j;
            }
            else
            {
                min_j = cur_j;
                max_j = next_j;
            }

            for (int i = min_i; i <= max_i; i++)
            {
                for (int j = min_j; j <= max_j; j++)
                {
                    if(GetPointInfo(i,j).blocked)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void TestCanGoMonster(ref LSVector reCurPos, ref LSVector reNextPos, out bool bCanX, out bool bCanY)
        {
            // Same corner rule as TestCanGo, but PointBeBlockedMons checks only the z bounds.
            if (PointBeBlockedMons(ref reNextPos))
            {
                bCanX = !PointBeBlockedMons(reNextPos.x, reCurPos.z);
                bCanY = !PointBeBlockedMons(reCurPos.x, reNextPos.z);

                if (bCanX && bCanY)
                {
                    bCanX = false;
                    bCanY = false;
                }
            }
            else
            {
                bCanX = true;
                bCanY = true;
            }
        }

        public void SetBoundMode(int fLeft, int fRight, bool bNow = true)
        {
            // When bNow is false, nothing changes. Either way, only the x walk bounds are ever
            // touched.
            if (bNow)
            {
                SetBoundH(fLeft, fRight);
            }
        }

        // 镜头左右边界
        public void SetBoundVCute(int fLeft, int fRight)
        {
            SetBoundH(fLeft, fRight);
        }

        public int _fWalkBoundL
        {
            get
            {
                return walkBoundL;
            }
        }
        public int _fWalkBoundR
        {
            get
            {
                return walkBoundR;
            }
        }

        public void GetWalkBoundLR(ref int fLeft, ref int fRight)
        {
            fLeft = walkBoundL;
            fRight = walkBoundR;
        }
        
        public void GetWalkBoundUD(ref int fUp, ref int fDown)
        {
            fUp = walkBoundU;
            fDown = walkBoundD;
        }

        /// <summary>
        /// Empty body, so both refs come back unchanged.
        /// </summary>
        public void GetViewPortBound(ref int fLeft, ref int fRight)
        {

        }

        private void SetBoundH(int fLeft, int fRight)
        {
            // Only walk bounds L and R change. U, D and the grid bounds used for indexing stay as
            // parsed.
            walkBoundL = fLeft;
            walkBoundR = fRight;
        }

        public long CalculatePointHeight(ref LSVector rePos)
        {
            int nIndexX = 0;
            int nIndexY = 0;
            // Returns the y of the containing cell's centre. ParsePickData sets vecPos from
            // LSVector.Zero and writes only x and z.
            PointToIndex(rePos.x, rePos.z, out nIndexX, out nIndexY);
            LSVector height = arrPickPoint[nIndexY, nIndexX].vecPos;
            return height.y;
        }

        public void CalculatePointNotBlockZ(long fX, ref long fZ)
        {
            // A point outside the walk bounds leaves fZ unchanged.
            if (fX > walkBoundL || fX < walkBoundR || fZ > walkBoundU || fZ < walkBoundD)
            {
            }
            else
            {
                int nIndexX = 0;
                int nIndexY = 0;
                PointToIndex(fX, fZ, out nIndexX, out nIndexY);
                // Scans the whole column across all rows, so fZ ends as the z of the free cell
                // with the highest row index. With rows 3 and 4 blocked and row 2 free, fZ becomes
                // row 2's z. If every cell in the column is blocked, fZ stays as passed.
                for (int i = 0; i < y_count; i++)
                {
                    CityGroundPickInfo pickInfo = GetPointInfo(nIndexX, i);
                    if (!pickInfo.blocked)
                    {
                        fZ = pickInfo.vecPos.z;
                    }
                }
            }
        }

        public bool PointInBoundH(long fX, long fZ)
        {
            // All four bounds are inclusive, so a point exactly on a bound counts as inside.
            if (fX > walkBoundL || fX < walkBoundR || fZ > walkBoundU || fZ < walkBoundD)
            {
                return false;
            }

            return true;
        }

        public bool PointBeBlocked(ref LSVector reTestPos)
        {
            return PointBeBlocked(ref reTestPos.x, ref reTestPos.z);
        }

        public bool PointBeBlocked(LSVector reTestPos)
        {
            return PointBeBlocked(ref reTestPos.x, ref reTestPos.z);
        }

        public bool PointBeBlocked(ref long fX, ref long fZ)
        {
            // Anything outside the walk bounds counts as blocked, and so does a missing cell when
            // no grid is loaded.
            if (fX > walkBoundL || fX < walkBoundR || fZ > walkBoundU || fZ < walkBoundD)
            {
                return true;
            }

            int nIndexX = 0;
            int nIndexY = 0;
            PointToIndex(fX, fZ, out nIndexX, out nIndexY);
            CityGroundPickInfo pickInfo = GetPointInfo(nIndexX, nIndexY);
            if (pickInfo == null || pickInfo.blocked)
            {
                return true;
            }

            return false;
        }

        public bool PointBeBlockedNoBound(ref long fX, ref long fZ)
        {
            int nIndexX = 0;
            int nIndexY = 0;
            PointToIndex(fX, fZ, out nIndexX, out nIndexY);
            // Applies neither a bound check nor a null check on the cell.
            return GetPointInfo(nIndexX, nIndexY).blocked;
        }

        public bool PointBeBlockedBoundX(ref long fCurX, ref long fNextX)
        {
            // Beyond L (x too large), a step is refused unless it lowers x. With L 50000 and
            // current x 51000, a next x of 51500 is blocked and 50500 is allowed. Beyond R, the
            // rule mirrors this.
            if (fCurX > walkBoundL)
            {
                if (fNextX >= fCurX)
                    return true;

                return false;
            }
            else if (fCurX < walkBoundR)
            {
                if (fNextX <= fCurX)
                    return true;

                return false;
            }
            else
            {
                return false;
            }
        }

        public bool PointBeBlockedBoundZ(ref long fCurZ, ref long fNextZ)
        {
            // Same rule on z: beyond U only lower z is allowed, and beyond D only higher z.
            if (fCurZ > walkBoundU)
            {
                if (fNextZ >= fCurZ)
                    return true;

                return false;
            }
            else if (fCurZ < walkBoundD)
            {
                if (fNextZ <= fCurZ)
                    return true;

                return false;
            }
            else
            {
                return false;
            }
        }

        public bool PointBeBlockedBoundXRef(ref long fCurX, ref long fNextX)
        {
            // Returns false in every branch. Its effect is the clamp: a next x still past the same
            // bound is pulled onto that bound.
            bool bBlock = false;
            if (fCurX > walkBoundL)
            {
                if (fNextX > walkBoundL)
                {
                    fNextX = walkBoundL;
                }
                bBlock = false;
            }
            else if (fCurX < walkBoundR)
            {
                if (fNextX < walkBoundR)
                    fNextX = walkBoundR;

                bBlock = false;
            }
            else
            {
                bBlock = false;
            }
            return bBlock;
        }

        public bool PointBeBlockedBoundZRef(ref long fCurZ, ref long fNextZ)
        {
            // Returns false in every branch. A next z still past the same bound is clamped onto
            // it.
            bool bBlock = false;
            if (fCurZ > walkBoundU)
            {
                if (fNextZ > walkBoundU)
                {
                    fNextZ = walkBoundU;
                }
                bBlock = false;
            }
            else if (fCurZ < walkBoundD)
            {
                if (fNextZ < walkBoundD)
                    fNextZ = walkBoundD;

                bBlock = false;
            }
            else
            {
                return false;
            }

            return bBlock;
        }

        private bool PointBeBlockedMons(ref LSVector reTestPos)
        {
            return PointBeBlockedMons(reTestPos.x, reTestPos.z);
        }

        private bool PointBeBlockedMons(long fX, long fZ)
        {
            // Only z is bounds-checked here. An x outside the grid is clamped into the edge column
            // by PointToIndex.
            if (fZ > walkBoundU || fZ < walkBoundD)
            {
                return true;
            }

            int nIndexX = 0;
            int nIndexY = 0;
            PointToIndex(fX, fZ, out nIndexX, out nIndexY);
            return GetPointInfo(nIndexX, nIndexY).blocked;
        }

        public CityGroundPickInfo GetPointInfo(int nIndexX, int nIndexY)
        {
            // Takes column then row, while the array is stored [row, column]. Out-of-range indexes
            // or a missing grid give null.
            if (nIndexX < 0 || nIndexX >= x_count || nIndexY < 0 || nIndexY >= y_count)
            {
                return null;
            }
            if(arrPickPoint == null)
            {
                return null;
            }
            return arrPickPoint[nIndexY, nIndexX];
        }

        public void PointToIndex(LSVector vecPos, out int nIndexX, out int nIndexY)
        {
            PointToIndex(vecPos.x, vecPos.z, out nIndexX, out nIndexY);
        }

        public bool PointToIndex(long fX, long fZ, out int nIndexX, out int nIndexY)
        {
            // Clamps to the grid bounds, not the walk bounds, so every result is a valid index
            // whenever counts are non-zero.
            if (fX > boundLeft)
            {
                fX = boundLeft;
            }
            else if (fX < boundRight)
            {
                fX = boundRight;
            }

            if (fZ > boundUp)
            {
                fZ = boundUp;
            }
            else if (fZ < boundDown)
            {
                fZ = boundDown;
            }

            long xIndex = (boundLeft - fX) / PickX;
            int costMin1Index;
            // A remainder under 100 rounds down and anything larger rounds up. With boundLeft
            // 100000 and PickX 2000, x 95950 gives 4050/2000 = 2 with remainder 50, so index 2. x
            // 95050 gives 4950/2000 = 2 with remainder 950, so index 3.
            costMin1Index = (boundLeft - fX) % PickX < 100 ? 0 : 1;
            nIndexX = (int)(xIndex + costMin1Index);

            long zIndex = (boundUp - fZ) / PickY;
            int costMin2Index;
            costMin2Index = (boundUp - fZ) % PickY < 100 ? 0 : 1;
            nIndexY = (int)(zIndex + costMin2Index);

            // Rounding up at the far edge can pass the last index, so both indexes are clamped.
            // The method always returns true.
            if (nIndexX < 0)
            {
                nIndexX = 0;
            }
            else if (nIndexX >= x_count)
            {
                nIndexX = x_count - 1;
            }

            if (nIndexY < 0)
            {
                nIndexY = 0;
            }
            else if (nIndexY >= y_count)
            {
                nIndexY = y_count - 1;
            }

            return true;
        }

        // 动态阻挡区域添加，造成不可行走区域
        public void AddBlocker(LSVector pos, int BlockNumX = 0, int BlockNumY = 0, bool bCanBeBlock = false)
        {
            // Both extents must be positive; otherwise no cell is changed.
            if (BlockNumX <= 0 || BlockNumY <= 0)
                return;

            int nIndexX;
            int nIndexY;
            PointToIndex(pos, out nIndexX, out nIndexY);
            SetBlockPoint(nIndexX, nIndexY, BlockNumX, BlockNumY, bCanBeBlock);
        }

        public void SetBlockPoint(int nX,int nY,int nNumX, int nNumY, bool bCanBeBlock)
        {
            // The range runs from nX+nNumX down to nX-nNumX+1. With nX 10 and nNumX 2, that is
            // columns 12, 11, 10 and 9. Indexes past the edge are clamped, so edge cells may be
            // set more than once.
            for (int i = nX + nNumX; i > nX - nNumX; i--)
            {
                int tempi = i;

                if (tempi < 0)
                {
                    tempi = 0;
                }
                else if (tempi >= x_count)
                {
                    tempi = x_count - 1;
                }

                for (int j = nY + nNumY; j > nY - nNumY; j--)
                {
                    int tempj = j;
                    if (tempj < 0)
                    {
                        tempj = 0;
                    }
                    else if (tempj >= y_count)
                    {
                        tempj = y_count - 1;
                    }

                    CityGroundPickInfo pickInfo = GetPointInfo(tempi, tempj);
                    // Assigns the flag rather than setting it, so passing false clears blocking
                    // over the same area.
                    pickInfo.blocked = bCanBeBlock;
                }
            }
        }

        public void SetEntityArea(CityEntity entity,bool bAdd, int nAreaX, int nAreaY, Matrix2x2 Matrix = null, LSVector posOffset = default,bool secondCheck=false)
        {
            int nIndexX = 0;
            int nIndexY = 0;
            // The centre cell comes from the entity position plus posOffset. The area spans nAreaX
            // and nAreaY cells each way, clamped to the grid.
            PointToIndex(entity.Transform.Pos + posOffset, out nIndexX, out nIndexY);

            int nIndexXTempMin = nIndexX - nAreaX;
            int nIndexXTempMax;
            int nIndexYTempMin = nIndexY - nAreaY;
            int nIndexYTempMax;

            bool Xneg = nIndexXTempMin < 0;
            nIndexXTempMin = nIndexXTempMin < 0 ? 0 : nIndexXTempMin;
            nIndexXTempMax = nIndexX + nAreaX;
            nIndexXTempMax = nIndexXTempMax >= x_count ? x_count - 1 : nIndexXTempMax;
            bool Yneg = nIndexYTempMin < 0;
            nIndexYTempMin = nIndexYTempMin < 0 ? 0 : nIndexYTempMin;
            nIndexYTempMax = nIndexY + nAreaY;
            nIndexYTempMax = nIndexYTempMax >= y_count ? y_count - 1 : nIndexYTempMax;
            if (Matrix != null)
            {
                // The cell at the largest indexes has the smallest coordinates, so it supplies the
                // minimum corner. Half a cell widens each side; with PickX 2000 and that centre x
                // at 90000, MinX becomes 89000.
                CityGroundPickInfo MaxPt = GetPointInfo(nIndexXTempMax, nIndexYTempMax);
                CityGroundPickInfo MinPt = GetPointInfo(nIndexXTempMin, nIndexYTempMin);

                Matrix.MinX = MaxPt.vecPos.x - PickX / 2;
                Matrix.MinY = MaxPt.vecPos.z - PickY / 2;
                Matrix.MaxX = MinPt.vecPos.x + PickX / 2;
                Matrix.MaxY = MinPt.vecPos.z + PickY / 2;
            }

            // The loops below exclude their lower limit. A limit clamped from a negative value
            // becomes -1 so that index 0 is still visited. With centre 5 and area 2, the columns
            // are 7, 6, 5 and 4. With centre 1, they are 3, 2, 1 and 0.
            if (Xneg) nIndexXTempMin = -1;
            if (Yneg) nIndexYTempMin = -1;

            for (int i = nIndexXTempMax; i > nIndexXTempMin; i--)
            {
                for (int j = nIndexYTempMax; j > nIndexYTempMin; j--)
                {
                    CityGroundPickInfo pickInfo = GetPointInfo(i, j);
                    if (bAdd)
                    {
                        // secondCheck chooses the second list and its flag, which are tracked
                        // independently of the first pair.
                        if (secondCheck)
                        {
                            pickInfo.entitySecondList.Add(entity);
                            pickInfo.bSecondDropedItem = true;
                        }
                        else
                        {
                            pickInfo.entityList.Add(entity);
                            pickInfo.bDropedItem = true;
                        }
                    }
                    else
                    {
                        if (secondCheck)
                        {
                            // Removes one occurrence. The cell's flag is cleared only when its
                            // list becomes empty, so adding the same entity twice needs two
                            // removals.
                            if (pickInfo.entitySecondList.Contains(entity))
                            {
                                pickInfo.entitySecondList.Remove(entity);
                                if (pickInfo.entitySecondList.Count == 0)
                                    pickInfo.bSecondDropedItem = false;
                            }
                        }
                        else
                        {
                            if (pickInfo.entityList.Contains(entity))
                            {
                                pickInfo.entityList.Remove(entity);
                                if (pickInfo.entityList.Count == 0)
                                    pickInfo.bDropedItem = false;
                            }
                        }
                    }
                }
            }
        }

        // nArea 去掉Entity，以该Entity当前位置为中心，nArea个格子即可
        public void RemoveGroundEntity(CityEntity entity, int nArea = 2, int nAreaY = 2, LSVector posOffset = default,bool secondCheck=false)
        {
            SetEntityArea(entity, false, nArea, nAreaY,null, posOffset,secondCheck);
        }

        public void AddGroundEntity(CityEntity entity, int nAreaX = 2,int nAreaY = 2, Matrix2x2 Matrix = null,LSVector posOffset = default, bool secondCheck=false)
        {
            SetEntityArea(entity,true,nAreaX,nAreaY,Matrix, posOffset,secondCheck);
        }

        // 检查某点格子有没有Entity，有的话通知掉落物品
        public void CheckGroundEntity(CityEntity checker)
        {
            int nIndexX = 0;
            int nIndexY = 0;
            // Looks only at the cell under the checker. Entities in the first list get
            // Entity_cityOnTouch, and entities in the second list get Entity_cityPickItemTrigger.
            PointToIndex(checker.Transform.Pos, out nIndexX, out nIndexY);
            CityGroundPickInfo pickInfo = GetPointInfo(nIndexX, nIndexY);
            if (pickInfo != null && pickInfo.bDropedItem)
            {
                for (int i = 0; i < pickInfo.entityList.Count; i++)
                {
                    pickInfo.entityList[i].ProcessMsg<CityEntity>(MsgID_Entity.Entity_cityOnTouch,checker);
                }
            }

            if(pickInfo != null && pickInfo.bSecondDropedItem)
            {
                for (int i = 0; i < pickInfo.entitySecondList.Count; i++)
                {
                    pickInfo.entitySecondList[i].ProcessMsg<CityEntity>(MsgID_Entity.Entity_cityPickItemTrigger, checker);
                }
            }
        }

        public void ClearInfo()
        {
            // Counts, cell sizes and bounds keep their values; only the grid and the scratch cell
            // are dropped.
            arrPickPoint = null;
            infoTemp = null;
        }

        public override void Destroy()
        {
            ClearInfo();
            base.Destroy();
            // The holder reference is released after the grid is cleared and the base teardown has
            // run.
            pickData = null;
        }

        public void UnloadPickData(string strAssetID)
        {
            // Unloads the asset by ID through the global asset manager. It does not touch the
            // parsed grid or pickData.
            AssetManager.globalAssetManager.UnloadAsset(strAssetID);
        }
    }
}
