/*
 * A guide trigger condition that passes when the player's VIP attribute is at least the integer in
 * CheckData.Param[0], so VIP 3 against "3" passes.
 */
using GameData;
using GameModel;

namespace JalreRia
{
    public class CheckVIPLevel : GameData.ITriggerCondition
    {
        public GuideTriCheckData CheckData { get; set; }

        public bool CheckGuideCanTrigger(GameData.GuideSerialData data)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            if (playerModel.GetPlayerAttrInt(PlayerAttrID.PATT_VIP) >= int.Parse(CheckData.Param[0]))
                return true;

            return false;
        }
    }
}
