using System.Collections.Generic;
using Xunit;

// The game runs on static singletons (the Messenger, WorldManager, the engine stand-in's objects).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class MessengerTests
    {
        // The rule every server notice and model rests on: a broadcast reaches the listeners added
        // for its id with the same type arguments, and one listener may remove another mid-broadcast.
        [Fact]
        public void BroadcastReachesItsSignatureAndSurvivesRemovalDuringIt()
        {
            List<string> heard = new List<string>();
            Callback<int> second = n => heard.Add("second " + n);
            Callback<int> first = null;
            first = n =>
            {
                heard.Add("first " + n);
                Global.Messenger.RemoveListener<int>(DgMsgID.BAG_GRID_UPDATE_NTF, second);
            };
            Callback other = () => heard.Add("no arguments");
            Global.Messenger.AddListener<int>(DgMsgID.BAG_GRID_UPDATE_NTF, first);
            Global.Messenger.AddListener<int>(DgMsgID.BAG_GRID_UPDATE_NTF, second);
            Global.Messenger.AddListener(DgMsgID.BAG_ITEM_UPDATE_NTF, other);

            Global.Messenger.Broadcast<int>(DgMsgID.BAG_GRID_UPDATE_NTF, 1);
            Global.Messenger.Broadcast<int>(DgMsgID.BAG_GRID_UPDATE_NTF, 2);
            Global.Messenger.RemoveListener<int>(DgMsgID.BAG_GRID_UPDATE_NTF, first);
            Global.Messenger.RemoveListener(DgMsgID.BAG_ITEM_UPDATE_NTF, other);

            Assert.Equal(new[] { "first 1", "first 2" }, heard);
        }
    }
}
