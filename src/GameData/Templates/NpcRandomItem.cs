namespace GameData
{
    /// <summary>One entry of an NPC's random actions or dialogs: its chance (0-1) and its data.</summary>
    public class NpcRandomItem
    {
        public float Probability;
        public string strData;
    }
}
