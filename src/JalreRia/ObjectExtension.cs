namespace JalreRia
{
    /// <summary>Null test usable on any reference (e.g. a response cast with as).</summary>
    public static class ObjectExtension
    {
        public static bool IsNull(this object obj)
        {
            return obj == null;
        }
    }
}
