using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// Looks up tables keyed by sections of a ranking: each key is the last rank of its section
    /// (e.g. 1, 3, 10, 50), so rank 5 falls into the section of key 10.
    /// </summary>
    public static class SectionUtil
    {
        /// <summary>
        /// The value of the section that covers nValue (the smallest key not below it); default
        /// when nValue lies past the last section or the table is empty.
        /// </summary>
        public static T GetSectionItem<T>(Dictionary<int, T> dictSection, int nValue)
        {
            if (dictSection == null)
            {
                return default(T);
            }

            bool bFound = false;
            int nBestKey = 0;
            foreach (int nKey in dictSection.Keys)
            {
                if (nKey >= nValue && (!bFound || nKey < nBestKey))
                {
                    nBestKey = nKey;
                    bFound = true;
                }
            }
            return bFound ? dictSection[nBestKey] : default(T);
        }
    }
}
