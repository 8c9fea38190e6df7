namespace GFramework
{
    /// <summary>
    /// Bridge to the iOS store plug-in. Off iOS there is no store to ask, so no product list is
    /// known (null) and the game falls back to its own product table.
    /// </summary>
    public static class GameIOSUtils
    {
        /// <summary>
        /// The store's products the game may sell, "description;price;...|..." per product, or
        /// null when the store gave none.
        /// </summary>
        public static string _GetUsefulProInfoList()
        {
            return null;
        }
    }
}
