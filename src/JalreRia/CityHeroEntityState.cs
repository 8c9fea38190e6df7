/*
 * Top-level hero state in the city that owns the movement, path, pose and chapter sub-states. On
 * init it creates eight children through CityEntityStateFactory with itself as parent, runs the
 * base init, and then enters Idle with no parameters. The children must be added first so that
 * Idle exists when it is selected.
 */
using BattleLogic;
using GameData;

namespace JalreRia
{
    public class CityHeroEntityState : CityEntityState
    {
        public CityHeroEntityState(int stateid, State parent)
            : base(stateid, parent)
        {
        }

        public CityHeroEntityState(int stateid, State parent, CityBehavior baseAction)
            : base(stateid, parent, baseAction)
        {
        }

        protected override void OnStateInit()
        {
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_Idle, this));
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_Walk, this));
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_Run, this));
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_Path, this));
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_PoseIdle, this));
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_PoseActing, this));
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_ChapterWalk, this));
            AddSubState(CityEntityStateFactory.CreateState(EntityStateType.EST_ChapterRun, this));

            base.OnStateInit();

            SetSubState((int)EntityStateType.EST_Idle, null);

        }
    }
}
