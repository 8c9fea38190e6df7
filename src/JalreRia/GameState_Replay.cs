namespace JalreRia
{
    using System.Collections.Generic;
    using BattleLogic;
    using GameData;

    /// <summary>
    /// Plays a saved battle back (STATE_GAME_MAIN.PLAY_BACK). LocalVideo and PlatformVideo hand it
    /// {seed, frames, settlement, video}; the battle starts from the seed and the watch framework
    /// plays the recorded frames, so it ends as the recorded battle did.
    /// </summary>
    public class GameState_Replay : GameStateLSBattle
    {
        public GameState_Replay(int stateid, State parent) : base(stateid, parent, FrameworkType.EFW_Video)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            LSFramework_Watch watch = lsFramework as LSFramework_Watch;
            Queue<cs_relay.CSFrame> frames = parameter != null && parameter.Length > 1 ? parameter[1] as Queue<cs_relay.CSFrame> : null;
            if (watch != null && frames != null)
            {
                watch.AddFrames(frames);
            }
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            // Nulled after Destroy so a repeated end cannot destroy it twice.
            if (lsFramework != null)
            {
                lsFramework.Destroy();
                lsFramework = null;
            }
        }
    }
}
