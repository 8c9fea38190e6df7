namespace BattleLogic
{
    /// <summary>Entity kinds as the entity bundle table numbers them (the LSEntity.Kind values).</summary>
    public static class EntiBundleTypeTable
    {
        public enum EntityType
        {
            EntityType_None = 0,
            EntityType_Character = 1,
            EntityType_Monster = 2,
            EntityType_Boss = 3,
            EntityType_Missile = 4,
            EnityType_MapMissle = 5,
            EntityType_Doodad = 6,
            EntityType_MapDoodad = 7,
            EntityType_Assit = 8,
            EntityType_Gas = 9,
            EntityType_Mining = 10,
            EntityType_Seated = 11,
            EntityType_SevenForest = 12,
            EntityType_Broken = 13,
            EntityType_DropItem = 14,
        }
    }

    /// <summary>What a scene guide step does when it runs (GuideSerialData step HandleType).</summary>
    public enum eGuideHandleType
    {
        None = 0,
        NewStep = 1,
        StepEffect = 2,
        PauseGame = 3,
        ResumeGame = 4,
        OperacaoLimitadaActiveEvent = 5,
        NpcAiPauseTrueBack = 6,
        NpcAiPauseFalseBack = 7,
        CruiseToSpaceChange = 8,
        FullEnergy = 9,
        EnableInputCommandFalse = 10,
        EnableInputCommandTrue = 11,
    }
}
