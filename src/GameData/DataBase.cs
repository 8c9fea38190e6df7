using System;
using System.IO;
using LitJson;

namespace GameData
{
    /// <summary>
    /// Base of the design data sets kept by DataLayer (and of a few model records). A data set is
    /// set up by Initialize, filled from the loaded tables by LoadGameData, and can be updated from
    /// a JSON notice (DataLayer.UpdateCollection).
    /// </summary>
    public class DataBase
    {
        /// <summary>
        /// A number with at most nDigits decimals, without trailing zeros.
        /// </summary>
        public static string GetStrValue(double dValue, int nDigits)
        {
            return Math.Round(dValue, nDigits).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public virtual bool Initialize()
        {
            return true;
        }

        public virtual void Finalized()
        {
        }

        /// <summary>
        /// Fills the set from tablemgr; the tables are loaded before this runs.
        /// </summary>
        public virtual void LoadGameData()
        {
        }

        public virtual void UpdateData(JsonData data)
        {
        }

        /// <summary>
        /// Adds the set to DataLayer's binary pack. The sets are read from the shipped table files,
        /// so the entry only names the set.
        /// </summary>
        public virtual void Serialize()
        {
            DataLayer.Instance.binerySerialize.Write(GetType().Name, GetType().Name);
        }

        /// <summary>
        /// Writes the set's own pack file, "&lt;type name&gt;.bytes" in strDir, naming the set.
        /// </summary>
        public virtual void SerializeSingle(string strDir)
        {
            Directory.CreateDirectory(strDir);
            File.WriteAllText(Path.Combine(strDir, GetType().Name + ".bytes"), GetType().Name);
        }
    }
}
