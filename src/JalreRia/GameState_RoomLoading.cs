/*
 * Holds the room loading screen until three conditions are all met: a MSG_BEGIN_LOADING broadcast,
 * state message 0x83, and at least 0.8 seconds of frame time. It then moves to brother state 0x16,
 * passing the match type. Begin shows the scene logo, subscribes the loading listener, resets the
 * flags and timer, reads the match type from parameter[0] and asks the city game to enter the
 * room. End unsubscribes the listener.
 */
namespace JalreRia
{
    using GameData;
    using GameModel;
    using UnityEngine;

    internal class GameState_RoomLoading : GameState
    {
        private bool bRoomEntityLoadOK = false;
        private bool bUIPresserOK = false;
        /// <summary>
        /// Minimum time on this state, in seconds. OnUpdate counts it down by Time.deltaTime.
        /// </summary>
        private float LastTime = 0.8f;
        private GameData.MatchType type = GameData.MatchType.MatchType_None;

        public GameState_RoomLoading(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            Global.Messenger.Broadcast(DgMsgID.MSG_SHOW_SCENE_LOGO);
            Global.Messenger.AddListener<bool>(DgMsgID.MSG_BEGIN_LOADING, new Callback<bool>(this.OnLoadPresserOK));
            this.bUIPresserOK = false;
            this.bRoomEntityLoadOK = false;
            this.LastTime = 0.8f;
            this.type = (GameData.MatchType) parameter[0];
            WorldManager.Instance().m_CityGame.EnterCityRoom(this.type);
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.RemoveListener<bool>(DgMsgID.MSG_BEGIN_LOADING, new Callback<bool>(this.OnLoadPresserOK));
            base.OnStateEnd();
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            // This handler is registered once at init, whereas the MSG_BEGIN_LOADING listener is
            // added on each begin and removed on each end.
            base.RegisterMsg(0x83, new MsgCallback(this.OnSceneCreateOK));
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // The check runs before the decrement. With 0.5-second frames the timer goes 0.8, then
            // 0.3, then -0.2, so the transition can fire on the third update at the earliest.
            this.CheckAllLoadedOk();
            if (this.LastTime > 0f)
            {
                this.LastTime -= Time.deltaTime;
            }
        }

        private void CheckAllLoadedOk()
        {
            if ((this.bUIPresserOK && this.bRoomEntityLoadOK) && (this.LastTime <= 0f))
            {
                // Clearing the flags stops later frames from calling GotoBrotherState again.
                this.bUIPresserOK = false;
                this.bRoomEntityLoadOK = false;
                base.GotoBrotherState(0x16, new object[] { this.type });
            }
        }

        /// <summary>
        /// The bool argument is ignored; any MSG_BEGIN_LOADING broadcast counts as ready.
        /// </summary>
        private void OnLoadPresserOK(bool LoadOk)
        {
            this.bUIPresserOK = true;
        }

        private void OnSceneCreateOK()
        {
            this.bRoomEntityLoadOK = true;
        }
    }
}
