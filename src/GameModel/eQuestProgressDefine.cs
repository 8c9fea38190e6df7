/*
 * Quest progress kinds and finish-condition kinds, each numbered from 0.
 */
namespace GameModel
{
    public enum eQuestProgressType
    {
        Normal,
        Onece,
    }

    //任务完成条件
    public enum eQuestProgressFinishType
    {
        GreaterEqual,
        Less,
    }
}
