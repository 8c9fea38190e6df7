/*
 * Keeps the most recent fairyland info pushed by the server. Initialize subscribes to the all-info
 * broadcast and Finalized unsubscribes from it. Each notice replaces the held object, and Clear
 * drops it.
 */
namespace GameModel
{
    /// <summary>
    /// The fairyland (level/exp) copies the player has reached, kept from the fairyland notice.
    /// </summary>
    public class LevelExpCopyModel : ModelData
    {
        /// <summary>
        /// Null until the first notice arrives and again after Clear, so readers must check for
        /// null before using it.
        /// </summary>
        public protocol.FairylandInfo FairyAllInfo = null;

        public override bool Initialize()
        {
            Global.Messenger.AddListener<protocol.FairylandInfo>(DgMsgID.eBroadCast_NotifyFairylandAllInfo, OnFairylandAllInfo);
            return base.Initialize();
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener<protocol.FairylandInfo>(DgMsgID.eBroadCast_NotifyFairylandAllInfo, OnFairylandAllInfo);
            base.Finalized();
        }

        private void OnFairylandAllInfo(protocol.FairylandInfo data)
        {
            FairyAllInfo = data;
        }

        public override void Clear()
        {
            FairyAllInfo = null;
        }
    }
}
