/*
 * Market tab kinds; none is -1, so limitBuy starts at 0.
 */
namespace GameModel
{
    public enum WestMarketType
    {
        none = -1,
        limitBuy,
        openServer,
        discountBuy,
        monthCard,
        recharge,
        vipCard
    }
}
