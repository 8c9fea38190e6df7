namespace JalreRia
{
    /// <summary>
    /// Kind of an HTTP request made through HttpManager; callers pass it as an int. Values the
    /// code writes as numbers keep those numbers (6: order check).
    /// </summary>
    public enum eHttpType
    {
        HTTP_TYPE_DEFAULT = 0,
        HTTP_TYPE_GETGEOLOCATION_DATA = 1,
        HTTP_TYPE_ORDER_CHECK = 6,
    }
}
