namespace GameData
{
    public enum RoomPos
    {
        RP_Ob = 0,
        RP_P1,
        RP_P2,
        RP_Player1,
        RP_Player2,
    }
}
