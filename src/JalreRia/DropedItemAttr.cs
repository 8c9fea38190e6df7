/*
 * Attribute component that keeps the battle copy item given in an entity's construction
 * parameters.
 */
using Spine;

namespace JalreRia
{
    internal class DropedItemAttr : AttrComp
    {

        public override void Init(object obj)
        {
            base.Init(obj);
            // Both casts throw if the parameter or its item data has another type.
            var _construction_param = (sEntityConstructionParam)obj;
            copyItemData = (GameData.BattleCopyItem)_construction_param.itemData;
        }

        public GameData.BattleCopyItem copyItemData { get { return _copyItemData; } set { _copyItemData = value; } }


        private GameData.BattleCopyItem _copyItemData = null;
    }
}
