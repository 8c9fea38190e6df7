namespace GameModel
{
    /// <summary>
    /// What a town NPC menu button does.
    /// </summary>
    public enum FunType
    {
        ScenePerform,
    }

    /// <summary>
    /// A button of a town NPC's menu: its NPC, label, icon, function and parameter.
    /// </summary>
    public class CityNpcMenuFunInfo
    {
        public int nNpcId;
        public string strBtnName;
        public string strBtnIcon;
        public FunType eType;
        public int nParam;
    }
}
