/*
 * Tracking event that only sets its id from the onDownloadAsset enum name.
 */
using Global;

namespace JalreRia
{
    public class BannerDownloadAsset : BannerEventBase
    {
        public BannerDownloadAsset() : base()
        {
            base.SetEventId(AdTrackingEventId.onDownloadAsset);
        }
    }
}
