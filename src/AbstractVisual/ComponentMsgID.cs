namespace AbstractVisual
{
    /// <summary>
    /// Pipe messages between the visual components of an entity. AVT_PreLoad_Finish is the
    /// preload-finished message (same id as JalreRia.EntityMsgId.PreLoad_FINISHED); its argument
    /// is the animation name of the template.
    /// </summary>
    public enum ComponentMsgID
    {
        AVT_PreLoad_Finish = 0x200000cb,
    }
}
