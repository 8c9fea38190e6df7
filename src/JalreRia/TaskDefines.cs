namespace JalreRia
{
    /// <summary>
    /// Status of a task (mission) as the server sends it in MissionInfo.status.
    /// </summary>
    public enum TaskStatus
    {
        E_PROGRESS = 0,     //进行中
        E_FININSHED = 1,    //已完成未领取
        E_GET_REWARD = 2,   //已领取
    }

    /// <summary>
    /// Sub-tab ids of the routine-task activity: the left (Lsz) and right (Lmw) task pages.
    /// </summary>
    public enum RoutineTaskType
    {
        RTT_Lsz = 1,
        RTT_Lmw = 2,
    }
}
