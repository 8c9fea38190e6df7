namespace JalreRia
{
    /// <summary>
    /// Role of an entity in the fight. Values strictly between TYPE_INVALID and TYPE_ASSISTANT
    /// are fighting members of the own team (EntityBase.IsFightMem): the main member (Hero) and
    /// the fighting assists. Fit marks team members that only join for combined skills, and
    /// Opponent the heroes of another player's team.
    /// </summary>
    public enum FightType
    {
        TYPE_INVALID = 0,
        TYPE_MAINMEM = 1,
        Hero = TYPE_MAINMEM,
        Assist = 2,
        TYPE_ASSISTANT = 3,
        Fit = 4,
        Opponent = 5,
    }

    /// <summary>Challenge copy kinds (PvmModel.m_nChallengeType) by name.</summary>
    public enum CombatType
    {
        /// <summary>The boss war challenge (17, the one that closes UGUI_BossWarMainCtrl).</summary>
        DynamicBoss = 17,
    }

    /// <summary>Copy levels of the PvE campaign, as PvmModel.GetGroupCount takes them.</summary>
    public enum PvmType
    {
        /// <summary>The main campaign: GetGroupCount gives the id of its latest group.</summary>
        RAID = 1,
    }

    /// <summary>System ids checked through SystemOpenModel.IsSystemOpen.</summary>
    public enum SystemType
    {
        SYSTEM_MASTER_STAR = 1,
    }

    /// <summary>Star limit of the main hero.</summary>
    public enum MSStarMax
    {
        MMSM = 5,
    }

    /// <summary>
    /// Battle operations that are not keys, recorded through Action.DoBattleInputRecord: the
    /// swap to the hero in the second or third slot.
    /// </summary>
    public enum F2L_CMD
    {
        Swap1 = 1,
        Swap2 = 2,
    }

    /// <summary>Slots of the main line-up (index into the fight members; slot 1 is the main hero).</summary>
    public enum MatrixPosDef
    {
        MTPos_1 = 0,
        MTPos_2 = 1,
        MTPos_3 = 2,
    }

    /// <summary>Client messages sent through DgMsgID.DISPATCH_CLIENT_MSG.</summary>
    public enum eMsgClient
    {
        /// <summary>The battle framework is (or is no longer) prepared for a state change.</summary>
        LsClientMsg_PreparedForChange = 1,
    }

    /// <summary>Events sent through DgMsgID.SceneRelation.</summary>
    public enum SceneRelationEvent
    {
        /// <summary>The scene's own display settings are switched on or off by the user.</summary>
        UserSet = 1,
    }

    /// <summary>Window ids opened through DgMsgID.OPEN_UI.</summary>
    public static class WindowID
    {
        public const int WID_SmallPoptips = 1;
    }

    /// <summary>What the last hit on an entity was; passed on when the kill is reported.</summary>
    public class BeHitData
    {
    }
}
