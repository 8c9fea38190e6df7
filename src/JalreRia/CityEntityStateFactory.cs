/*
 * Maps an EntityStateType to a newly built state object whose state ID is that type's integer
 * value and whose parent is the state passed in.
 */
namespace JalreRia
{   
    internal class CityEntityStateFactory
    {
        /// <summary>
        /// Each call builds a fresh instance. A type without a case here returns null without an
        /// error, and CityHeroEntityState passes the result straight to AddSubState, so a new state
        /// type needs a case here before a parent can add it.
        /// </summary>
        public static State CreateState(EntityStateType type, State parent, EHero hero = EHero.none)
        {
            State state = null;
            // Every case uses the same enum value as both the selector and the state ID, which
            // lets GetCurrentChildStateID cast a child's ID back to its type.
            switch (type)
            {
                case EntityStateType.EST_NPCIdle:
                    {
                        state = new CityEntityState_NPCIdle((int)EntityStateType.EST_NPCIdle, parent);
                        break;
                    }
                case EntityStateType.EST_NPCTalk:
                    {
                        state = new CityEntityState_NPCTalk((int)EntityStateType.EST_NPCTalk, parent);
                        break;
                    }
                case EntityStateType.EST_Idle:
                    {
                        state = new CityEntityState_Idle((int)EntityStateType.EST_Idle, parent);
                        break;
                    }
                case EntityStateType.EST_Walk:
                    {
                        state = new CityEntityState_Walk((int)EntityStateType.EST_Walk, parent);
                        break;
                    }
                case EntityStateType.EST_Run:
                    {
                        state = new CityEntityState_Run((int)EntityStateType.EST_Run, parent);
                        break;
                    }
                case EntityStateType.EST_ChapterWalk:
                    {
                        state = new CityEntityState_ChapterWalk((int)EntityStateType.EST_ChapterWalk, parent);
                        break;
                    }
                case EntityStateType.EST_ChapterRun:
                    {
                        state = new CityEntityState_ChapterRun((int)EntityStateType.EST_ChapterRun, parent);
                        break;
                    }
                case EntityStateType.EST_PoseIdle:
                    {
                        state = new CityEntityState_PoseIdle((int)EntityStateType.EST_PoseIdle, parent);
                        break;
                    }
                case EntityStateType.EST_PoseActing:
                    {
                        state = new CityEntityState_PoseActing((int)EntityStateType.EST_PoseActing, parent);
                        break;
                    }
                case EntityStateType.EST_Path:
                    {
                        state = new CityEntityState_Path((int)EntityStateType.EST_Path, parent);
                        break;
                    }
            }
            return state;
        }
    }
}
