namespace JalreRia
{
    /// <summary>
    /// State ids under their older names: the entity root state, battle entity sub-states, and
    /// main-state and scene-state targets the newbie and scene states switch to.
    /// </summary>
    public enum GameConsts
    {
        /// <summary>Root of a battle entity's state machine.</summary>
        GAME_STATE_ENTITY = EntityStateType.EST_Main,
        /// <summary>Landing of the heroes thrown off the newbie boat.</summary>
        GAME_SUBSTATE_BATTLE18_LANDING = EntityStateType.EST_Jump,
        /// <summary>Main state waiting to enter (the loading state).</summary>
        GAME_STATE_WAITENTERING = GameData.GameStateType.Loading,
        /// <summary>Scene enter sub-state waiting for the stage.</summary>
        GAME_SUBSTATE_PVM_WAITENTERSTAGE = SceneStateType.SST_PVM_SUB_WAITENTERSTAGE,
        /// <summary>The scene is being fought (the normal scene state).</summary>
        GAME_STATE_PVM = SceneStateType.SST_NORMAL,
        /// <summary>The scene is left (back to town).</summary>
        GAME_STATE_TOWN = SceneStateType.SST_LEAVE,
    }

    /// <summary>Locomotion states by the names the locomotion states use.</summary>
    public enum E_AILocomotionState
    {
        Idle = AI_State.AI_STATE_IDLE,
        Move = AI_State.AI_STATE_MOVE,
        Attack = AI_State.AI_STATE_ATTACK,
        Provoke = AI_State.AI_STATE_Provoke,
    }

    /// <summary>Kinds of town doors (CitySceneDoorInfo.nJumpType).</summary>
    public enum JumpTypeDefine
    {
        /// <summary>A door to a place in the same scene.</summary>
        SameSceneJump = 0,
        /// <summary>A door to another scene.</summary>
        TowSceneJump = 1,
    }

    /// <summary>States of a copy's state machine by name.</summary>
    public enum CopyStateType
    {
        CST_MAIN = CopyStateID.CS_MAIN,
        CST_NORMAL = CopyStateID.CS_NORMAL,
        /// <summary>The copy moves to its next scene.</summary>
        CST_CHANGESCENE = 2,
    }

    /// <summary>An action sound a town entity plays after a delay.</summary>
    public class DelayPlayActionSound
    {
        public string strActionSoundID;
        public float fDelayActionSoundTime;
    }
}
