/*
 * Share request that is turned into a dictionary of only the set values. GetDictionaryInfo writes
 * all eighteen string fields, then FilterDictNull copies over the entries whose value is neither
 * null nor empty. The notCareCallback flag is not part of the dictionary.
 */
using System.Collections.Generic;

namespace JalreRia
{
    public class SDKShareParam
    {
        /// <summary>
        /// With only title and url set, for example, the result has just the keys title and url.
        /// </summary>
        public Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["title"] = this.title;
            dictionary["titleUrl"] = this.titleUrl;
            dictionary["site"] = this.site;
            dictionary["siteUrl"] = this.siteUrl;
            dictionary["text"] = this.text;
            dictionary["imagePath"] = this.imagePath;
            dictionary["imageUrl"] = this.imageUrl;
            dictionary["description"] = this.description;
            dictionary["dialogMode"] = this.dialogMode;
            dictionary["comment"] = this.comment;
            dictionary["url"] = this.url;
            dictionary["theme"] = this.theme;
            dictionary["latitude"] = this.latitude;
            dictionary["longitude"] = this.longitude;
            dictionary["mediaType"] = this.mediaType;
            dictionary["shareTo"] = this.shareTo;
            dictionary["thumbImage"] = this.thumbImage;
            dictionary["thumbSize"] = this.thumbSize;
            return this.FilterDictNull(dictionary);
        }

        /// <summary>
        /// Returns a new dictionary and leaves the input as it was, and a null dict throws at
        /// GetEnumerator. Whitespace-only values such as " " pass the check and are kept.
        /// </summary>
        public Dictionary<string, string> FilterDictNull(Dictionary<string, string> dict)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            Dictionary<string, string>.Enumerator enumerator = dict.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (!string.IsNullOrEmpty(enumerator.Current.Value))
                {
                    dictionary.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
            }
            // Dispose ends the manual enumeration, which a foreach loop would do on its own.
            enumerator.Dispose();
            return dictionary;
        }

        public string title;

        public string titleUrl;

        public string site;

        public string siteUrl;

        public string text;

        public string imagePath;

        public string imageUrl;

        public string description;

        public string dialogMode;

        public string comment;

        public string url;

        public string theme;

        public string latitude;

        public string longitude;

        public string mediaType;

        public string shareTo;

        public string thumbImage;

        public string thumbSize;

        /// <summary>
        /// Not copied into the dictionary; it travels alongside the other fields.
        /// </summary>
        public bool notCareCallback;
    }
}
