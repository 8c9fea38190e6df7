/*
 * Maps each AI_State value to a new state object attached to the given parent, using the enum
 * value cast to int as the state id. That id matching lets parents select sub-states with
 * SetSubState and compare GetCurSubStateID against (int)AI_State values, as the locomotion main
 * state does for idle, attack, move and provoke. AI_State values without a case here produce null.
 */
using BehaviorTree;
using UnityEngine;
namespace JalreRia
{
    class AIStateFactory
    {
        /// <summary>
        /// Creates a fresh instance on every call. Nothing is cached, so each parent gets its own
        /// sub-state objects with their own fields.
        /// </summary>
        static public State CreateState(AI_State type, State parent)
        {
            // Stays null for any AI_State value that has no case below, and callers receive that
            // null.
            State pRet = null;
            switch (type)
            {
                // Locomotion sub-states. AILocomotionMainState adds these four in its OnStateInit.
                case AI_State.AI_STATE_IDLE:
                    // In every case the id passed in is the same value as the case label, so a
                    // state's id always equals the type that was requested.
                    pRet = new AILocomotion_Idle((int)AI_State.AI_STATE_IDLE, parent);
                    break;
                case AI_State.AI_STATE_ATTACK:
                    pRet = new AILocomotion_Attack((int)AI_State.AI_STATE_ATTACK, parent);
                    break;
                case AI_State.AI_STATE_MOVE:
                    pRet = new AILocomotion_Move((int)AI_State.AI_STATE_MOVE, parent);
                    break;
                case AI_State.AI_STATE_Provoke:
                    pRet = new AILocomotion_Provoke((int)AI_State.AI_STATE_Provoke, parent);
                    break;
                //------------------------------------------------------------
                case AI_State.AI_Intention_Idle:
                    // Intention states, each created with its own enum value as id.
                    pRet = new AIIntention_Idle((int)AI_State.AI_Intention_Idle, parent);
                    break;
                case AI_State.AI_Intention_Standby:
                    pRet = new AIIntention_StandBy((int)AI_State.AI_Intention_Standby, parent);
                    break;
                case AI_State.AI_Intention_Rest:
                    pRet = new AIIntention_Rest((int)AI_State.AI_Intention_Rest, parent);
                    break;
                case AI_State.AI_Intention_Wander:
                    pRet = new AIIntention_Wander((int)AI_State.AI_Intention_Wander, parent);
                    break;
                case AI_State.AI_Intention_Engage:
                    pRet = new AIIntention_Engage((int)AI_State.AI_Intention_Engage, parent);
                    break;
                case AI_State.AI_Intention_Parry:
                    pRet = new AIIntention_Parry((int)AI_State.AI_Intention_Parry, parent);
                    break;
                case AI_State.AI_Intention_Sleep:
                    pRet = new AIIntention_Sleep((int)AI_State.AI_Intention_Sleep, parent);
                    break;
                case AI_State.AI_Intention_ComboStrike:
                    pRet = new AIIntention_ComboStrike((int)AI_State.AI_Intention_ComboStrike, parent);
                    break;
                case AI_State.AI_Intention_Stand:
                    pRet = new AIIntention_Stand((int)AI_State.AI_Intention_Stand, parent);
                    break;
                case AI_State.AI_Intention_Approach:
                    pRet = new AIIntention_Approach((int)AI_State.AI_Intention_Approach, parent);
                    break;
                case AI_State.AI_Intention_Escape:
                    pRet = new AIIntention_Escape((int)AI_State.AI_Intention_Escape, parent);
                    break;
                case AI_State.AI_Intention_Detour:
                    pRet = new AIIntention_Detour((int)AI_State.AI_Intention_Detour, parent);
                    break;
                case AI_State.AI_Intention_Strike:
                    pRet = new AIIntention_Strike((int)AI_State.AI_Intention_Strike, parent);
                    break;
                case AI_State.AI_Intention_OpportunityStrike:
                    pRet = new AIIntention_OpportunityStrike((int)AI_State.AI_Intention_OpportunityStrike, parent);
                    break;
                case AI_State.AI_Intention_Assault:
                    pRet = new AIIntention_Assault((int)AI_State.AI_Intention_Assault, parent);
                    break;
                case AI_State.AI_Intention_Provoke:
                    pRet = new AIIntention_Provoke((int)AI_State.AI_Intention_Provoke, parent);
                    break;
                case AI_State.AI_Intention_Prime:
                    pRet = new AIIntention_Prime((int)AI_State.AI_Intention_Prime, parent);
                    break;
                case AI_State.AI_Intention_Charge:
                    pRet = new AIIntention_Charge((int)AI_State.AI_Intention_Charge, parent);
                    break;
                case AI_State.AI_Intention_ChargeStrike:
                    pRet = new AIIntention_ChargeStrike((int)AI_State.AI_Intention_ChargeStrike, parent);
                    break;
                case AI_State.AI_Intention_GotoNext:
                    pRet = new AIIntention_GotoNext((int)AI_State.AI_Intention_GotoNext, parent);
                    break;
                case AI_State.AI_Intention_Swop:
                    pRet = new AIIntention_Swop((int)AI_State.AI_Intention_Swop, parent);
                    break;
                case AI_State.AI_Intention_Follow:
                    pRet = new AIIntention_Follow((int)AI_State.AI_Intention_Follow, parent);
                    break;
                case AI_State.AI_Intention_Random:
                    pRet = new AIIntention_Random((int)AI_State.AI_Intention_Random, parent);
                    break;

                // 机关意图
                case AI_State.Pit_Intention_Idle:
                    // Several class names differ from their enum names. Pit_Passive builds
                    // Pit_Passive_Loop, and Pit_Rolling_Strike builds Pit_RollingStone_Strike.
                    pRet = new PitIntention_Idle((int)AI_State.Pit_Intention_Idle, parent);
                    break;
                case AI_State.Pit_Loop:
                    pRet = new Pit_Loop((int)AI_State.Pit_Loop, parent);
                    break;
                case AI_State.Pit_Passive:
                    pRet = new Pit_Passive_Loop((int)AI_State.Pit_Passive, parent);
                    break;
                case AI_State.Pit_Passive_NotLoop:
                    pRet = new Pit_Passive_NotLoop((int)AI_State.Pit_Passive_NotLoop, parent);
                    break;

                case AI_State.Pit_NotLoop:
                    pRet = new Pit_NotLoop((int)AI_State.Pit_NotLoop, parent);
                    break;

                case AI_State.Pit_Intention_Strike:
                    pRet = new PitIntention_Strike((int)AI_State.Pit_Intention_Strike, parent);
                    break;

                case AI_State.Pit_Intention_StrikeWarning:
                    pRet = new PitIntention_StrikeWarning((int)AI_State.Pit_Intention_StrikeWarning, parent);
                    break;

                case AI_State.Pit_Rolling_Strike:
                    pRet = new Pit_RollingStone_Strike((int)AI_State.Pit_Rolling_Strike, parent);
                    break;

                case AI_State.Pit_Rolling:
                    pRet = new Pit_Rolling((int)AI_State.Pit_Rolling, parent);
                    break;

                // 玩家意图
                case AI_State.AI_PlayerIntention_PrimeBroken:
                    // Player intention states, also keyed by their own enum values.
                    // AI_PlayerIntention_PickUpEquip builds PlayerIntention_PickupEquip.
                    pRet = new PlayerIntention_PrimeBroken((int)AI_State.AI_PlayerIntention_PrimeBroken, parent);
                    break;
                case AI_State.AI_PlayerIntention_PickUpEquip:
                    pRet = new PlayerIntention_PickupEquip((int)AI_State.AI_PlayerIntention_PickUpEquip, parent);
                    break;
                case AI_State.AI_PlayerIntention_GoStraight:
                    pRet = new PlayerIntention_GoStraight((int)AI_State.AI_PlayerIntention_GoStraight, parent);
                    break;
            }
            // Returns null when no case matched.
            return pRet;
        }
    }
}
