namespace GameModel
{
    /// <summary>
    /// One tab of the recharge event panel: the event type it shows, its name, activity id and
    /// sort order.
    /// </summary>
    public class RechargeEventTabInfo
    {
        public RechargeEventType type;
        public string name;
        public int actID;
        public int sortID;

        public RechargeEventTabInfo(RechargeEventType type, string name, int actID, int sortID)
        {
            this.type = type;
            this.name = name;
            this.actID = actID;
            this.sortID = sortID;
        }
    }
}
