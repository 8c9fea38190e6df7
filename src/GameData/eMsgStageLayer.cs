/*
 * Stage message layers; LsStageMsg_None is 0, LsStageMsg_ModifyState is 1.
 */
namespace GameData
{
    public enum eMsgStageLayer
    {
        LsStageMsg_None = 0,
        LsStageMsg_ModifyState,
    }
}
