/*
 * Applies a server item-change message to the client models, then sorts the bag and broadcasts
 * BagChange. The item, gate, jewelry and fashion lists go to the bag model, wings to the wing
 * model and accessories to the accessory module data. It also holds a change-source flag that
 * callers set, read and reset, and a public list of equipment GUIDs that is only cleared here.
 */
using System.Collections.Generic;

namespace GameModel{
    /// <summary>
    /// 道具改变数据类
    /// </summary>
    public class ItemChangeData : ModelData
    {
        public List<long> equipGuidList = new List<long>();

        //道具改变的流程标记
        private GameData.eItemChangeSource m_itemChangeSource = GameData.eItemChangeSource.None;
        /// <summary>
        /// Looked up on ModelLayer.Instance at each access rather than stored, so it always reaches
        /// the bag model the layer holds at that moment.
        /// </summary>
        private BagModelData bagModelData { get { return ModelLayer.Instance.bagModel; } }
        /// <summary>
        /// 设置当前道具改变的流程标记
        /// </summary>
        /// <param name="flag">道具改变流程标记</param>
        public void SetCurItemChangeFlag(GameData.eItemChangeSource flag)
        {
            m_itemChangeSource = flag;
        }

        /// <summary>
        /// 获取当前道具改变的流程标记
        /// </summary>
        public GameData.eItemChangeSource GetCurItemChangeFlag()
        {
            return m_itemChangeSource;
        }
        /// <summary>
        /// 重置道具改变流程标记
        /// </summary>
        public void ResetItemChangeFlag()
        {
            m_itemChangeSource = GameData.eItemChangeSource.None;
        }

        /// <summary>
        /// 更新物品数据
        /// </summary>
        /// <param name="data">数据</param>
        public void UpdateData(protocol.ItemChangeInfo data)
        {
            // A null message returns before any update, so neither the sort nor the BagChange
            // broadcast happens.
            if(null == data)
                return;

            List<protocol.ItemInfo> stuff = data.propitem;
            UpdateStuffData(stuff);

            List<protocol.GateItemInfo> gate = data.gateitem;
            UpdateGateData(gate);

            // Each helper except the wing one skips a null list, so a message that carries only
            // some item kinds updates just those kinds.
            UpdateMasterJewelryData(data.jewelryitem);
            UpdateMasterAccessoryData(data.accessoryitem);
            UpdateFashionData(data.fashionitem);
            UpdateWingData(data.wingitem);

            // Sorting runs after every list is applied and before the broadcast, so BagChange
            // listeners read an already sorted bag.
            bagModelData.BagSort();
            Global.Messenger.Broadcast(DgMsgID.BagChange);
        }

        /// <summary>
        /// 清空新装备列表
        /// </summary>
        public void ClearNewEquipList()
        {
            this.equipGuidList.Clear();
        }

        private WingModel wingModel { get { return ModelLayer.Instance.wingModel; } }
        private AccessoryModuleData accessoryModuleData { get { return ModelLayer.Instance.accessoryModuleData; } }
        /// <summary>
        /// 更新首饰数据
        /// </summary>
        private void UpdateMasterJewelryData(List<protocol.JewelryInfo> arg)
        {
            if (null == arg)
            { 
                return;
            }
            bagModelData.UpdateJewelryChangeData(arg);
        }

        private void UpdateWingData(List<protocol.WingInfo> arg)
        {
            // Unlike the other helpers, this one has no null check and passes the list on as
            // received.
            wingModel.UpdateWingInfo(arg);
        }

        /// <summary>
        /// 更新饰品数据
        /// </summary>
        private void UpdateMasterAccessoryData(List<protocol.AccessoryInfo> arg)
        {
            if (null == arg)
            {
                return;
            }
            accessoryModuleData.UpdateAccessoryChangeData(arg);
        }

        /// <summary>
        /// 更新闯将数据
        /// </summary>
        private void UpdateGateData(List<protocol.GateItemInfo> arg)
        {
            if (null == arg)
                return;

            bagModelData.UpdateGateData(arg, true);
        }

        /// <summary>
        /// 更新物品数据
        /// </summary>
        public void UpdateStuffData(List<protocol.ItemInfo> arg)
        {
            if (null == arg)
                return;

            bagModelData.UpdateStuffData(arg, true);
        }

        /// <summary>
        /// 更新时装数据
        /// </summary>
        public void UpdateFashionData(List<protocol.FashionInfo> arg)
        {
            if (null == arg)
                return;

            // Passes false where the item and gate updates pass true.
            bagModelData.UpdateFashionData(arg, false);
        }
    }
}
