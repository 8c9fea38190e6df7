/*
 * Three trigger types: Npc_Menu is 0, then PT_EnterTown and MapId_MapX_MapY.
 */
namespace GameData
{
    public enum PerformTriggerType
    {
        Npc_Menu = 0,
        PT_EnterTown,
        MapId_MapX_MapY,
    }
}
