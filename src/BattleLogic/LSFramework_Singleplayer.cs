/*
 * Runs lockstep locally: the constructor zeroes the heartbeat interval, init starts the game at
 * once, and each update turns Unity frame time into fixed lockstep frames. Commands are handed
 * straight to the main entity world's command manager.
 */
using BattleLogic;
using UEGUI;
using libLockstep;

namespace BattleLogic
{
    public class LSFramework_Singleplayer : LSFramework
    {
        public LSFramework_Singleplayer(LSGame game) : base(game)
        {
            game.networkStatus.HEART_BEAT_MS = 0;
        }

        protected override void OnInit()
        {
            StartGame();
        }

        public override double GetEngineDeltaTime()
        {
            return UnityEngine.Time.deltaTime;
        }

        protected override void OnDestory()
        {

        }

        protected override void OnShutdown()
        {

        }

        protected override double OnUpdate()
        {
            elapseTime += UnityEngine.Time.deltaTime;
            // Frame chasing runs every whole frame the accumulated time covers. With a 20 ms frame
            // time and 50 ms banked, two frames run and 10 ms is kept.
            if (isFrameChasing)
            {
                while (elapseTime > libLockstep.Config.FRAME_TIME)
                {
                    elapseTime -= libLockstep.Config.FRAME_TIME;
                    // Time is consumed even while stopped, so those frames are dropped, not
                    // queued.
                    if (!bStopLockstep)
                    {
                        game.UpdateFrameIndex();
                        game.UpdateLockstep();
                    }
                }
            }
            else
            {
                // At most one frame per update here, so a backlog drains over later updates.
                if (elapseTime > libLockstep.Config.FRAME_TIME)
                {
                    elapseTime -= libLockstep.Config.FRAME_TIME;
                    if (!bStopLockstep)
                    {
                        game.UpdateFrameIndex();
                        game.UpdateLockstep();
                    }
                }
            }

            // Returns the leftover time, or the backlog when not chasing.
            return elapseTime;
        }

        protected override void OnLoadFinished()
        {
            base.InputPreloadSceneFinishCommand();
        }

        public override void InputCommand(GameData.Command cmd, bool highPriority = false, bool mustInputCmd = false,
            bool sendNow = false)
        {
            // Input is dropped unless the game accepts it or mustInputCmd forces it. highPriority
            // and sendNow are ignored.
            if (!mustInputCmd && !game.IsCanInputCommand) return;

            if (game.Main_EntityWorld != null)
            {
                game.Main_EntityWorld.CommandManager.InputCommand(cmd, 0);
            }
            else
            {
                global::LSLog.LogErrorFormat("LSFramework_Singleplayer InputCommand Main_EntityWorld == null input:{0} moveAngle:{1}", cmd.input, cmd.moveAngle);
            }
        }

        public override void StartLostRateTest()
        {
        }

        public override void SaveVideo()
        {
        }

        protected override void OnAlwaysUpdate()
        {
        }
    }
}
