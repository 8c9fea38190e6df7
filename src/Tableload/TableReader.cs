using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Tableload
{
    /// <summary>
    /// Reads the plain table text format that every table file ships in:
    /// UTF-8 text, one row a line, cells separated by tabs. The first line that is not empty and
    /// does not start with '#' names the columns; each name is a field of the row type
    /// (m_nID, m_strName, ...). Unknown columns are skipped, missing cells keep the field default.
    /// The first column is the row key. List cells hold their items separated by ';', or by '|'
    /// when each item takes several values ("key;value|key;value").
    /// </summary>
    public static class TableReader
    {
        public const char CellSeparator = '\t';
        public const char ListSeparator = ';';
        public const char ItemSeparator = '|';

        /// <summary>
        /// Rows in file order; null when there is no data.
        /// </summary>
        public static List<T> ReadRows<T>(byte[] data) where T : new()
        {
            if (data == null)
            {
                return null;
            }

            string text = Encoding.UTF8.GetString(data);
            if (text.Length > 0 && text[0] == '\uFEFF')
            {
                text = text.Substring(1);
            }

            List<T> rows = new List<T>();
            FieldInfo[] columns = null;
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }

                string[] cells = line.Split(CellSeparator);
                if (columns == null)
                {
                    columns = new FieldInfo[cells.Length];
                    for (int c = 0; c < cells.Length; c++)
                    {
                        columns[c] = typeof(T).GetField(cells[c].Trim(), BindingFlags.Public | BindingFlags.Instance);
                    }
                    continue;
                }

                T row = new T();
                for (int c = 0; c < cells.Length && c < columns.Length; c++)
                {
                    if (columns[c] != null)
                    {
                        columns[c].SetValue(row, ParseValue(columns[c].FieldType, cells[c].Trim()));
                    }
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// One row a key (the first column). A later row with the same key replaces the earlier one.
        /// </summary>
        public static Dictionary<K, T> ReadTable<K, T>(byte[] data) where T : new()
        {
            List<T> rows = ReadRows<T>(data);
            Dictionary<K, T> table = new Dictionary<K, T>();
            if (rows == null)
            {
                return table;
            }

            FieldInfo key = FirstField(typeof(T));
            for (int i = 0; i < rows.Count; i++)
            {
                table[(K)key.GetValue(rows[i])] = rows[i];
            }
            return table;
        }

        /// <summary>
        /// Several rows a key (the first column), kept in file order.
        /// </summary>
        public static Dictionary<K, List<T>> ReadGroupTable<K, T>(byte[] data) where T : new()
        {
            List<T> rows = ReadRows<T>(data);
            Dictionary<K, List<T>> table = new Dictionary<K, List<T>>();
            if (rows == null)
            {
                return table;
            }

            FieldInfo key = FirstField(typeof(T));
            for (int i = 0; i < rows.Count; i++)
            {
                K k = (K)key.GetValue(rows[i]);
                List<T> list;
                if (!table.TryGetValue(k, out list))
                {
                    list = new List<T>();
                    table.Add(k, list);
                }
                list.Add(rows[i]);
            }
            return table;
        }

        /// <summary>
        /// The key field of a row type: the first field declared.
        /// </summary>
        static FieldInfo FirstField(Type type)
        {
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            FieldInfo first = fields[0];
            for (int i = 1; i < fields.Length; i++)
            {
                if (fields[i].MetadataToken < first.MetadataToken)
                {
                    first = fields[i];
                }
            }
            return first;
        }

        public static object ParseValue(Type type, string cell)
        {
            if (type == typeof(string))
            {
                return cell.Replace("\\n", "\n");
            }
            if (type.IsArray)
            {
                Type item = type.GetElementType();
                string[] parts = SplitList(cell, item);
                Array arr = Array.CreateInstance(item, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    arr.SetValue(ParseValue(item, parts[i]), i);
                }
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                string[] parts = SplitList(cell, item);
                for (int i = 0; i < parts.Length; i++)
                {
                    list.Add(ParseValue(item, parts[i]));
                }
                return list;
            }
            if (cell.Length == 0)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, cell, true);
            }
            if (type == typeof(bool))
            {
                return cell == "1" || string.Equals(cell, "true", StringComparison.OrdinalIgnoreCase);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
            }
            return ParseByConstructor(type, cell);
        }

        /// <summary>
        /// Any other type is built by its constructor whose parameter count matches the
        /// ';'-separated parts of the cell (a vector "1;2;3", a colour "1;1;1;1", a number "500").
        /// </summary>
        static object ParseByConstructor(Type type, string cell)
        {
            string[] parts = cell.Split(ListSeparator);
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                int nRequired = 0;
                for (int i = 0; i < ps.Length; i++)
                {
                    if (!ps[i].IsOptional)
                    {
                        nRequired++;
                    }
                }
                if (parts.Length < nRequired || parts.Length > ps.Length)
                {
                    continue;
                }
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    args[i] = i < parts.Length ? ParseValue(ps[i].ParameterType, parts[i].Trim()) : ps[i].DefaultValue;
                }
                return ctor.Invoke(args);
            }
            throw new FormatException(string.Format("cannot read \"{0}\" as {1}", cell, type.Name));
        }

        static string[] SplitList(string cell, Type item)
        {
            if (cell.Length == 0)
            {
                return new string[0];
            }
            // Items read by their constructor ("key;value" pairs) hold ';' themselves.
            bool bByConstructor = !item.IsPrimitive && !item.IsEnum && item != typeof(string) && item != typeof(decimal);
            return cell.Split(bByConstructor ? ItemSeparator : ListSeparator);
        }
    }
}
