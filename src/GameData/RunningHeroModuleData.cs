/*
 * A DataBase subclass with no members of its own; all behaviour is inherited.
 */
namespace GameData
{
    public class RunningHeroModuleData : DataBase
    {
    }
}
