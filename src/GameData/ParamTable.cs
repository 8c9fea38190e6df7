/*
 * Applies one name/value row to a settings object by reflection. The name picks a public instance
 * field, and the text is converted according to that field's type before it is assigned.
 */
using System.Collections.Generic;
using System.Reflection;
using Tableload;

namespace GameData
{
    /// <summary>
    /// Sets the public fields of a settings object from name/value rows (the GameConfig and Misc
    /// tables). A list field takes "a|b|c"; a dictionary field takes "key;value|key;value".
    /// Rows naming no field are skipped.
    /// </summary>
    public static class ParamTable
    {
        public static void Apply(object target, string strName, string strValue)
        {
            FieldInfo field = target.GetType().GetField(strName, BindingFlags.Public | BindingFlags.Instance);
            // A null value leaves the field at its current value, just as an unknown name does.
            if (field == null || strValue == null)
            {
                return;
            }
            System.Type type = field.FieldType;
            if (type == typeof(Dictionary<int, int>) || type == typeof(Dictionary<int, float>))
            {
                bool bFloat = type == typeof(Dictionary<int, float>);
                // A fresh dictionary replaces the field, so entries of the earlier value are
                // dropped; "1;5|2;7" gives {1: 5, 2: 7}.
                System.Collections.IDictionary dict = (System.Collections.IDictionary)System.Activator.CreateInstance(type);
                foreach (string pair in strValue.Split('|'))
                {
                    string[] kv = pair.Split(';');
                    // A pair without ';' or with a non-integer key is skipped silently; a repeated
                    // key keeps its last value.
                    if (kv.Length < 2)
                    {
                        continue;
                    }
                    int nKey;
                    if (!int.TryParse(kv[0].Trim(), out nKey))
                    {
                        continue;
                    }
                    dict[nKey] = TableReader.ParseValue(bFloat ? typeof(float) : typeof(int), kv[1].Trim());
                }
                field.SetValue(target, dict);
                return;
            }
            if (type == typeof(TplNumber))
            {
                int nSrc;
                // Text that fails to parse yields TplNumber(0), since TryParse sets nSrc to 0.
                int.TryParse(strValue.Trim(), out nSrc);
                field.SetValue(target, new TplNumber(nSrc));
                return;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // '|' becomes TableReader.ListSeparator, so the list text is read as it would be
                // in a table cell.
                field.SetValue(target, TableReader.ParseValue(type, strValue.Replace('|', TableReader.ListSeparator)));
                return;
            }
            // Any other field type, such as a class, is left unchanged.
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
            {
                field.SetValue(target, TableReader.ParseValue(type, strValue.Trim()));
            }
        }
    }

    /// <summary>
    /// A name/value row of a settings table.
    /// </summary>
    public class StrucParamRow
    {
        public string m_strName;
        public string m_strValue;
    }
}
