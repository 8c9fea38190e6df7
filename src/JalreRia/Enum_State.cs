using System;

namespace JalreRia
{
    /// <summary>
    /// Values are explicit from 0 to 3, so the serialized numbers do not depend on member order.
    /// </summary>
    [Serializable]
    public enum Enum_Toggle_State
    {
        /// <summary>
        /// 无状态
        /// </summary>
        None = 0,

        /// <summary>
        /// 锁住不能点
        /// </summary>
        Lock = 1,

        /// <summary>
        /// 可以点击
        /// </summary>
        Unlock = 2,

        /// <summary>
        /// 已经完成了
        /// </summary>
        Finished = 3
    }

    /// <summary>
    /// No member is 0, so default(Enum_Item_State) is not a named state, and Go starts at 1.
    /// </summary>
    [Serializable]
    public enum Enum_Item_State
    {
        /// <summary>
        /// 去完成
        /// </summary>
        Go = 1,

        /// <summary>
        /// 领取
        /// </summary>
        Award = 2,

        /// <summary>
        /// 已经完成了
        /// </summary>
        Finished = 3
    }
}
