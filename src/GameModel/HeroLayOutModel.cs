using System.Collections;
using System.Collections.Generic;
using protocol;

namespace GameModel
{
    /// <summary>
    /// A hero placed in a lineup: its guid and its position.
    /// </summary>
    public class LiteEntity
    {
        public long lNetID;
        public int nPos;
    }

    /// <summary>
    /// The player's hero lineups (matrices) from the server, the lineup chosen per copy type and
    /// the current base lineup.
    /// </summary>
    public class HeroLayOutModel : ModelData
    {
        public int CurrentMatrixIndex = 0;
        private List<MatrixInfo> m_listMatrix = new List<MatrixInfo>();
        private IList m_copyTypeMatrix = null;

        public void SetAllLayOutData<T>(List<MatrixInfo> matrixList, List<T> copyTypeMatrix)
        {
            m_listMatrix.Clear();
            if (matrixList != null)
                m_listMatrix.AddRange(matrixList);
            m_copyTypeMatrix = copyTypeMatrix;
        }

        /// <summary>
        /// Heroes of the current lineup: the attack group is the main, left and right positions.
        /// Empty when the lineup is unknown or the group has no heroes.
        /// </summary>
        public List<LiteEntity> GetLiteEntities(eGroupType group)
        {
            List<LiteEntity> list = new List<LiteEntity>();
            if (group != eGroupType.ATK)
                return list;

            MatrixInfo matrix = null;
            for (int i = 0; i < m_listMatrix.Count; i++)
            {
                if (m_listMatrix[i].matrix_id == CurrentMatrixIndex)
                {
                    matrix = m_listMatrix[i];
                    break;
                }
            }
            if (matrix == null)
                return list;

            AddEntity(list, matrix.matrix_main);
            AddEntity(list, matrix.matrix_left);
            AddEntity(list, matrix.matrix_right);
            return list;
        }

        private void AddEntity(List<LiteEntity> list, MatrixPosInfo pos)
        {
            if (pos == null || pos.buddy_guid == 0)
                return;
            LiteEntity entity = new LiteEntity();
            entity.lNetID = pos.buddy_guid;
            entity.nPos = pos.matrix_pos;
            list.Add(entity);
        }

        public override void Clear()
        {
            CurrentMatrixIndex = 0;
            m_listMatrix.Clear();
            m_copyTypeMatrix = null;
        }
    }
}
