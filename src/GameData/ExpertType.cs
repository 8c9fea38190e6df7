/*
 * Expert types numbered 0 to 5, with MasterEquip as 0.
 */
namespace GameData
{
    public enum ExpertType
    {
        MasterEquip = 0,
        EquipStar,
        EquipStone,
        FightSoul,
        Accessory,
        AccessoryRefine,
    }
}
