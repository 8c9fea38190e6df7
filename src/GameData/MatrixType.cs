namespace GameData
{
    public enum MatrixType
    {
        Matrix1 = 0,
        MT_Main,
        MATRIX_TYPE_MAIN,
        POS_MATRIX_ARMY,
        EBMT_SINGLE,
        ATTACK,
        RUNE_STONE,
        NOPK,
        World,
        Friend,
        Main,
    }
}
