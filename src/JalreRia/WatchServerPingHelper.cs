/*
 * WatchServerPingHelper declares no members and has no behaviour.
 */
using GameData;
using net.Controller;
using Framework;
using GameModel;

namespace JalreRia
{
    class WatchServerPingHelper
    {


    }
}
