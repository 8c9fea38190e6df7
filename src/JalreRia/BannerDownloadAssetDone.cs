/*
 * Tracking event that only sets its id from the onDownloadAssetDone enum name.
 */
using Global;

namespace JalreRia
{
    public class BannerDownloadAssetDone : BannerEventBase
    {
        public BannerDownloadAssetDone() : base()
        {
            base.SetEventId(AdTrackingEventId.onDownloadAssetDone);
        }
    }
}
