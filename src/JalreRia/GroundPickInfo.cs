/*
 * Holds the pick data for one ground point: its position, whether it is blocked or has a dropped
 * item, an entity ID and list, and a state, version and path node.
 */
using BattleLogic;
using libLockstep;
using System.Collections.Generic;

using UnityEngine;

using GameModel;
using GameData;
using Framework;

namespace JalreRia
{
	public class GroundPickInfo
	{
		public Vector3 vecPos=Vector3.zero;
		public bool bBlocked=false;
		public bool bDropedItem = false;
		public int nEntityID = 0;
		public List<EntityBase> entityList=null;
        /// <summary>
        /// Static, so a single value is shared by every instance.
        /// </summary>
        public static int NodeNowVersion = 1;
        public int NodeState = 0;   //0 初始可通过  1 被不可Pick物体擦除（怪物、不可拾取道具） 2 被可拾取物体擦除（可拾取道具）
        public int NodeVersion = 0; //0 过期版本 未来得到及时更新的
        public BattleLogic.sPathNode NodeInfo = null;   //逻辑点方便扩张
    }
}
