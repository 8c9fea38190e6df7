/*
 * Maps an EntityStateType to a new concrete state attached to the given parent, and passes an enum
 * value as the numeric state ID that GetCurrentChildStateID later casts back to the type.
 */
namespace JalreRia {
	//============================ 
	//状态效果工厂
	//============================
	class EntityStateFactory {
		//------------
		public static State CreateState(EntityStateType type, State parent,  EHero hero = EHero.none)
		{
			State state = null;
			switch (type)
			{
				//其他状态------------------------------
                //人物状态
				case EntityStateType.EST_Idle:
					// Each state gets the parent so it can reach its entity and Action through the
					// parent chain in EntityState.
					state = new EntityState_Idle((int)EntityStateType.EST_Idle, parent);
					break;

				case EntityStateType.EST_Walk:
					state = new EntityState_Walk((int)EntityStateType.EST_Walk, parent);
					break;

				case EntityStateType.EST_Jump:
					state = new EntityState_Jump((int)EntityStateType.EST_Jump, parent);
					break;

				case EntityStateType.EST_Attack:
					state = new EntityState_Attack((int)EntityStateType.EST_Attack, parent);
					break;

				case EntityStateType.EST_Run:
					state = new EntityState_Run((int)EntityStateType.EST_Run, parent);
					break;
					
				case EntityStateType.EST_RunToTarget:
					state = new EnityState_RunToTarget((int)EntityStateType.EST_Skill, parent);
					break;

				case EntityStateType.EST_ActShow:
					state = new EntityState_ActShow((int)EntityStateType.EST_ActShow, parent);
					break;

                //跑跑
				case EntityStateType.EST_QuickRunGame:
					state = new EntityState_QuickRunGame((int)EntityStateType.EST_QuickRunGame, parent);
					break;

				//补充
				case EntityStateType.EST_PoseIdle:
					state = new EntityState_PoseIdle((int)EntityStateType.EST_PoseIdle, parent);
					break;
				case EntityStateType.EST_PoseActing:
					state = new EntityState_PoseActing((int)EntityStateType.EST_PoseActing, parent);
					break;
				case EntityStateType.EST_Dead:
					state = new EntityState_Dead((int)EntityStateType.EST_Dead, parent);
					break;
			}
			return state;
		}
	}
}
