/*
 * Three team modes valued 0 to 2: SINGLE, Quick, Invite.
 */
namespace GameData
{
    public enum MatchLevelTeamMode
    {
        SINGLE = 0,
        Quick,
        Invite,
    }
}
