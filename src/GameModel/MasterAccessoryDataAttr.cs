namespace GameModel
{
    /// <summary>
    /// Holds one accessory attribute slot: its current value and quality, plus the largest value
    /// and quality that slot can roll.
    /// </summary>
    public class MasterAccessoryDataAttr
    {
        public int attrId;
        public int quality;
        /// <summary>
        /// 属性值
        /// </summary>
        public double value;
        /// <summary>
        /// 这个属性位置可以出现的最大的属性值
        /// </summary>
        public double maxValue;
        /// <summary>
        /// 这个属性位置可以出现的最大的品质
        /// </summary>
        public int maxQuality;
        /// <summary>
        /// 用于计算属性在界面上的位置
        /// </summary>
        public int index;
    }
    
}
