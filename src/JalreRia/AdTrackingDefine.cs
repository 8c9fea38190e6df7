namespace JalreRia
{
    /// <summary>
    /// onDownloadAsset is 0, and values follow declaration order.
    /// </summary>
    public enum AdTrackingEventId
    {
        onDownloadAsset,
        onDownloadAssetDone,
        onGuideEvent,
        onFinishCopy,
    }

    public enum conv_type
    {
        CT_Mobileapp_Activite,
        CT_Mobileapp_Register,
        CT_Mobileapp_AddToCart,
        CT_Mobileapp_Cost,
    }
}
