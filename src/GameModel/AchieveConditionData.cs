/*
 * Shared base whose integer type and float value are filled in by the parsing subclasses.
 */
namespace GameModel
{
    using System.Runtime.CompilerServices;

    public class AchieveConditionData
    {
        public int type;
        public float value = 0f;
    }
}
