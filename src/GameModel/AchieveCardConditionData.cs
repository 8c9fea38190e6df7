/*
 * Parses a card condition string of the form "type;value" into a new instance, returning null in
 * the out parameter when the string is exactly "0"; the parsed integer value is stored in the
 * inherited float field.
 */
namespace GameModel
{
    using System;
    using System.Runtime.CompilerServices;

    public class AchieveCardConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo, out AchieveConditionData outdata)
        {
            if (strInfo == "0")
            {
                outdata = null;
            }
            else
            {
                AchieveCardConditionData data = new AchieveCardConditionData();
                // The input must have at least two ';'-separated integers: "2;5" gives type 2 and
                // value 5f, while an input with no ';' throws when index 1 is read.
                string[] textArray1 = strInfo.Split(new char[] { ';' });
                data.type = int.Parse(textArray1[0]);
                data.value = int.Parse(textArray1[1]);
                outdata = data;
            }
        }
    }
}
