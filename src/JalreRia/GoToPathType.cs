namespace JalreRia
{
    /// <summary>
    /// Kind of a jump target ("type|args" in the tables); the number comes from the table, None
    /// (0) is no jump.
    /// </summary>
    public enum eGoToPathType
    {
        None = 0,
    }
}
