namespace GameData
{
    /// <summary>
    /// Display group of an attribute (the type column of the attribute table, AttrChange.type);
    /// the values are the table's numbers.
    /// </summary>
    public enum AttrType
    {
    }
}
