/*
 * Parses a buddy condition string of the form "type;value" into a new instance, returning null in
 * the out parameter when the string is exactly "0"; the parsed integer value is stored in the
 * inherited float field.
 */
namespace GameModel
{
    using System;
    using System.Runtime.CompilerServices;

    public class AchieveBuddyConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo, out AchieveConditionData outdata)
        {
            if (strInfo == "0")
            {
                outdata = null;
            }
            else
            {
                AchieveBuddyConditionData data = new AchieveBuddyConditionData();
                // The input must have at least two ';'-separated integers: "3;10" gives type 3 and
                // value 10f, while an input with no ';' throws when index 1 is read.
                string[] textArray1 = strInfo.Split(new char[] { ';' });
                data.type = int.Parse(textArray1[0]);
                data.value = int.Parse(textArray1[1]);
                outdata = data;
            }
        }
    }
}
