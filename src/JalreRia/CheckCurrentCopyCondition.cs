/*
 * Guide trigger condition that passes only when the current game's battle copyID equals the number
 * in CheckData.Param[0].
 */
namespace JalreRia
{
    public class CheckCurrentCopyCondition : GameData.ITriggerCondition
    {
        public GameData.GuideTriCheckData CheckData { get; set; }

        public bool CheckGuideCanTrigger(GameData.GuideSerialData data)
        {
            // int.Parse throws if Param[0] is not numeric.
            if (WorldManager.Instance().CurLSGame.BattleSeedData.copyID == int.Parse(CheckData.Param[0]))
            {
                return true;
            }
            return false;
        }
    } 

}
