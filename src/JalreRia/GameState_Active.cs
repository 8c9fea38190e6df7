/*
 * Real-time battle game state whose only added work is in OnStateEnd, where it tears down the
 * battle framework and switches the client back to the active environment.
 */
using System;
using Framework;
using Global;
using GameData;
namespace JalreRia
{
    class GameState_Active : GameStateLSBattle
    {
        public GameState_Active(int stateid, State parent) :
            base(stateid, parent, FrameworkType.FT_Real)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnStateBegin(Object[] parameter)
        {
            base.OnStateBegin(parameter);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            // Destroys the framework through its message-pipe interface and drops the reference,
            // so a later end sees null and skips this.
            if (lsFramework != null)
            {
                ((IMsgPipe)lsFramework).Destroy();
                lsFramework = null;
            }
            // Then tells the client it is not prepared for change, switches the environment to
            // ActiveEnvir, returns to main mode, closes chat and announces battle over; the
            // reconnect flag is cleared last.
            Global.Messenger.Broadcast<int, object[]>(DgMsgID.DISPATCH_CLIENT_MSG, (int)eMsgClient.LsClientMsg_PreparedForChange, new object[] { false });

            Global.Messenger.Broadcast<GameData.eUseEnvir>(DgMsgID.MSG_GAME_ENVIR, GameData.eUseEnvir.ActiveEnvir);

            Global.Messenger.Broadcast(DgMsgID.MAIN_MODE);
            Global.Messenger.Broadcast(DgMsgID.MSG_CHAT_DESTORY);
            Global.Messenger.Broadcast(DgMsgID.MSG_COPY_BATTLEOVER);
            CopyEntryCtrl.bIsReconnet = false;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
