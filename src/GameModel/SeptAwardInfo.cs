namespace GameModel
{
    /// <summary>
    /// 宗门奖励表内容
    /// </summary>
    public class SeptAwardInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int m_nId;
        /// <summary>
        /// 奖励数组
        /// </summary>
        public string m_strAward;
        /// <summary>
        /// 领取条件
        /// </summary>
        public string m_strCondition;
        /// <summary>
        /// 简单描述
        /// </summary>
        public string m_strSimpleDesc;
        /// <summary>
        /// 详细描述
        /// </summary>
        public string m_strDetailDesc;
        /// <summary>
        /// 道具所属详细描述
        /// </summary>
        public string m_strItemDesc;

        /// <summary>
        /// Copies one table row as raw text. Award and condition strings are not parsed here, so
        /// callers must parse them themselves.
        /// </summary>
        public void UpdataData(Tableload.StrucCTblSeptAward value)
        {
            m_nId = value.m_nID;
            m_strAward = value.m_strAward;
            m_strCondition = value.m_strCondition;
            m_strSimpleDesc = value.m_strSimpleDesc;
            m_strDetailDesc = value.m_strDetailDesc;
            m_strItemDesc = value.m_strItemDesc;
        }
    }
}
