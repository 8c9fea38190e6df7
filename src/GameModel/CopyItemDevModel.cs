using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Gate item development: how many surplus copies of each gate item (beyond the one kept) can
    /// be decomposed, updated by the bag when a gate item's count changes.
    /// </summary>
    public class CopyItemDevModel : ModelData
    {
        private Dictionary<int, long> m_dictDecompose = new Dictionary<int, long>();

        public void CopyItemDecompose(UICopyItem item, long surplus)
        {
            if (item == null)
                return;

            if (surplus > 0)
                m_dictDecompose[item.m_nItemID] = surplus;
            else
                m_dictDecompose.Remove(item.m_nItemID);
        }

        public override void Clear()
        {
            m_dictDecompose.Clear();
        }
    }
}
