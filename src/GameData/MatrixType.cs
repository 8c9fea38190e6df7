/*
 * Matrix types valued 0 to 8; MT_Main and MATRIX_TYPE_MAIN are aliases of Main (0).
 */
namespace GameData
{
    public enum MatrixType
    {
        Main = 0,
        Matrix1,
        POS_MATRIX_ARMY,
        EBMT_SINGLE,
        ATTACK,
        RUNE_STONE,
        NOPK,
        World,
        Friend,
        MT_Main = Main,
        MATRIX_TYPE_MAIN = Main,
    }
}
