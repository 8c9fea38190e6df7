/*
 * VIP payment data kinds: Normal is 0, ZoneVipPay is 1.
 */
namespace GameModel
{
    public enum eVipPayDataType
    {
        Normal,
        ZoneVipPay
    }
}
