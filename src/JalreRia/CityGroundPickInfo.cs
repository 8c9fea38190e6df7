using System;
using System.Collections.Generic;

using UnityEngine;
using GameData;
using GFGGame;
using LitJson;
using UDGame;

namespace JalreRia
{
    /// <summary>
    /// 地表图专用的拾取数据信息结构体
    /// </summary>
    public class CityGroundPickInfo
    {
        /// <summary>
        /// 寻路节点状态
        /// </summary>
        public Int32 NodeState;

        /// <summary>
        /// 寻路节点版本，知道数据到服务器时，报告给服务器
        /// </summary>
        public Int32 NodeVersion;

        /// <summary>
        /// 方便运算
        /// </summary>
        public BattleLogic.sPathNode NodeInfo;

        /// <summary>
        /// 位置信息
        /// </summary>
        public LSVector vecPos = LSVector.Zero;

        /// <summary>
        /// 是否是阻挡
        /// </summary>
        public bool blocked = false;

        /// <summary>
        /// 是否是掉落格子
        /// </summary>
        public bool bDropedItem = false;

        /// <summary>
        /// 掉落物品列表
        /// </summary>
        public List<CityEntity> entityList = null;

        /// <summary>
        /// 是否是第二次掉落格子
        /// </summary>
        public bool bSecondDropedItem = false;

        /// <summary>
        /// 第二次掉落物品列表
        /// </summary>
        public List<CityEntity> entitySecondList = null;

        /// <summary>
        /// 角色ID
        /// </summary>
        public Int32 nEntityID = 0;

        /// <summary>
        /// Shared across all cells; an instance's NodeVersion can be compared with it to tell
        /// whether that cell's state is current.
        /// </summary>
        public static Int32 NodeNowVersion = 1;
    }
}
