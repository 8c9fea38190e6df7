using GameData;

namespace GameModel
{
    /// <summary>
    /// Limited copies: a copy with a limit template (copy limit table) stays closed until the copy
    /// it depends on has been cleared (PvmModel.IsCanBattle).
    /// </summary>
    public class CopyLimitModel : ModelData
    {
        public bool GetIsLimit(int copyID)
        {
            string tips = string.Empty;
            return GetIsLimit(copyID, ref tips);
        }

        /// <summary>
        /// True when the copy is still closed; tips then holds the prompt to show.
        /// </summary>
        public bool GetIsLimit(int copyID, ref string tips)
        {
            PvmModel pvmModel = ModelLayer.Instance.pvmModel;
            if (pvmModel == null || pvmModel.IsCanBattle(copyID))
                return false;

            tips = PromptData.GetPrompt("CopyLimitNotOpen");
            return true;
        }
    }
}
