/*
 * Plain holders for accessory display: name and value text pairs, one variant with an active flag,
 * an equipped flag paired with accessory data, and a screen position with a left flag for a detail
 * view.
 */
namespace GameModel
{



    public class AccAttrInfo
    {
        public string name;
        public string value;
    }
    public class AccOutfitsAttrInfo : AccAttrInfo
    {
        public bool isActive;
    }

    public class AccOutfitsInfo
    {
        public bool isEquip;
        public MasterAccessoryData data;
    }

    public class UIAccessoryDetailParam
    {
        public UnityEngine.Vector2 pos;
        public MasterAccessoryData data;
        public bool left = true;
    }
}
