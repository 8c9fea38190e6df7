/*
 * Ways to pick the copy a GM entry goes to, numbered 0 to 2.
 */
namespace JalreRia
{
    public enum GMEnterCopy
    {
        NoUseGmGoMap,       // 不使用GM指定的副本，进入协议中的最后完成关卡的下一个关卡
        PracticeGoMap,      // 使用协议，进入GMCopyID指定的关卡  
        ShortcutKeysGoMap,  // 快捷键进入副本， 
    }
}
