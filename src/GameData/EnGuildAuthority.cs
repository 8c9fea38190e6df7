/*
 * Guild authorities numbered 0 to 2 in declaration order.
 */
namespace GameData
{
    public enum EnGuildAuthority
    {
        GuildAuthority_EnterMoraleAndSkill = 0,
        GuildAuthority_Challenge,
        GuildAuthority_ExamineAndVerify,
    }
}
