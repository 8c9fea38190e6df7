/*
 * Battle kinds numbered in declared order, Duel 0 to RandomPlayer 3.
 */
namespace GameData
{
    public enum eBattleType
    {
        Duel = 0,
        FairyTrial,
        MultiPlayer,
        RandomPlayer,
    }
}
