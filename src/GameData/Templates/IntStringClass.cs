namespace GameData
{
    /// <summary>An id with its text, as parsed from "id;text|id;text" config strings.</summary>
    public class IntStringClass
    {
        public int nKey;
        public string strValue;
    }
}
