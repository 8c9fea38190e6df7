/*
 * Ad-tracking event ids, numbered 0 to 3 in declared order.
 */
namespace JalreRia
{
    public enum AdTrackingEventId
    {
        onDownloadAsset,
        onDownloadAssetDone,
        onGuideEvent,
        onFinishCopy,
    }
}
