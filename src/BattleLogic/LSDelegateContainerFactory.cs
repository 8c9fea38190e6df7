/*
 * Builds the delegate container that matches a game delegate's runtime type and framework mode,
 * and ends a container by calling its OnEnd. CreateContainer tests the delegate against the
 * delegate classes in turn and hands the same game, delegate and scene type to the container it
 * builds. DestroyContainer is its counterpart for tearing a container down.
 */
using GameData;
using JalreRia;

namespace BattleLogic
{
	public class LSDelegateContainerFactory
	{
		/// <summary>
		/// The type tests run in order and the first match returns, so a delegate that matches more
		/// than one class gets the container of the earliest branch.
		/// </summary>
		public static LSDelegateContainer CreateContainer(LSGame game, LSGameDelegate gameDelegate, CopyAndSceneType gameType, FrameworkType type)
		{
			if (gameDelegate is LSDelegate_Pvm)
			{
				return new LSDelegateContainer_Pvm(game, gameDelegate, gameType);
			}
			else if (gameDelegate is LSDelegate_StandAlone)
			{
				return new LSDelegateContainer_StandAlone(game, gameDelegate, gameType);
			}
			else if (gameDelegate is LSDelegate_Practice)
			{
				return new LSDelegateContainer_Practice(game, gameDelegate, gameType);
			}
			else if (gameDelegate is LSDelegate_Challenge)
			{
				return new LSDelegateContainer_Challenge(game, gameDelegate, gameType);
			}
			else if (gameDelegate is LSDelegate_BossWar)
			{
				return new LSDelegateContainer_BossWar(game, gameDelegate, gameType);
			}
			else if (gameDelegate is LSDelegate_Pvp)
			{
				// Only the Video mode picks a different Pvp container; every other framework type,
				// LookOn included, gets the plain one.
				if (type == FrameworkType.EFW_Video)
				{
					return new LSDelegateContainer_Pvp_Video(game, gameDelegate, gameType);
				}
				else
				{
					return new LSDelegateContainer_Pvp(game, gameDelegate, gameType);
				}
			}
			else if (gameDelegate is LSDelegate_TSports)
			{
				if (type == FrameworkType.EFW_Video)
				{
					return new LSDelegateContainer_TSports_Video(game, gameDelegate, gameType);
				}
				else
				{
					return new LSDelegateContainer_TSports(game, gameDelegate, gameType);
				}
			}
			else if (gameDelegate is LSDelegate_FreeFight)
			{
				// FreeFight checks LookOn rather than Video, so a Video-mode FreeFight game falls
				// through to the plain container.
				if (type == FrameworkType.EFW_LookOn)
				{
					return new LSDelegateContainer_FreeFight_Watch(game, gameDelegate, gameType);
				}
				else
				{
					return new LSDelegateContainer_FreeFight(game, gameDelegate, gameType);
				}
			}
			else if (gameDelegate is LSDelegate_FreeFight_2v2)
			{
				if (type == FrameworkType.EFW_LookOn)
				{
					return new LSDelegateContainer_FreeFight_Watch_2v2(game, gameDelegate, gameType);
				}
				else
				{
					return new LSDelegateContainer_FreeFight_2v2(game, gameDelegate, gameType);
				}
			}
            else if (gameDelegate is LSDelegate_Kof)
            {
                return new LSDelegateContainer_Kof(game, gameDelegate, gameType);
            }
            else if (gameDelegate is LSDelegate_OfflinePk)
            {
                return new LSDelegateContainer_OfflinePk(game, gameDelegate, gameType);
            }
            else if (gameDelegate is LSDelegate_NewBie)
            {
                return new LSDelegateContainer_Newbie(game, gameDelegate, gameType);
            }
            else if (gameDelegate is LSDelegate_Team)
			{
				// Team is the one mode with three outcomes: LookOn is tested before Video, and any
				// other framework type gets the plain Team container.
				if (type == FrameworkType.EFW_LookOn)
				{
					return new LSDelegateContainer_Team_Watch(game, gameDelegate, gameType);
				}
				else if(type == FrameworkType.EFW_Video)
				{
					return new LSDelegateContainer_Team_Video(game, gameDelegate, gameType);
				}
				else
				{
					return new LSDelegateContainer_Team(game, gameDelegate, gameType);
				}
			}
			else if (gameDelegate is LSDelegate_Moba)
			{
				if (type == FrameworkType.EFW_Video)
				{
					return new LSDelegateContainer_Moba(game, gameDelegate, gameType);
				}
				else
				{
					return new LSDelegateContainer_Moba(game, gameDelegate, gameType);
				}
			}
			// Reached when no branch matches, including a null delegate, since an is test on null
			// is false; callers must handle a null container.
			return null;
		}

		public static void DestroyContainer(LSDelegateContainer container)
		{
			// A null container is ignored, so calling this with the result of a failed
			// CreateContainer does nothing.
			if (container != null)
			{
				container.OnEnd();
				container = null;
			}
		}
	}
}
