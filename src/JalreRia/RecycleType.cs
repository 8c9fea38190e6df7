/*
 * Recycle operation codes with pinned values; 0, 5, 6 and 10 to 19 name no member.
 */
namespace JalreRia 
{
    public enum RecycleType
    {
        RCT_ResetBuddy = 1,
        RCT_DecomposeJewelry = 2,
        RCT_DecomposeJewelryFragment = 3,
        RCT_ResetJewelry = 4,
        RCT_ResetWing = 7,
        RCT_DecomposeWing = 8,
        RCT_DecomposeWingFragment = 9,
        RCT_RestCopyItem = 20,
    }
}
