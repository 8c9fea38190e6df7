/*
 * Static helpers shared across the client: resolving file paths so a persistent copy wins over the
 * packaged one, parsing 'key;value|key;value' config strings, signing requests and building query
 * strings, loading XML and handing each child element of a root node to a callback, and adjusting
 * NGUI scroll lists. The only mutable state is the static RandSeed counter and two directory
 * strings cached on first read. LoadXml feeds XmlChildren. The three ParseStringGet* methods and
 * GetIntStringList share one splitting scheme and differ only in how they type and de-duplicate
 * values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GFramework;
using UnityEngine;
using System.IO;
using System.Net;
using GameData;

using System.Security.Cryptography;
using System.Xml;

namespace JalreRia
{
    public class GameUtil

    {
        /// <summary>
        /// Returns the current value and then increments it, wrapping to 0 once the counter reaches
        /// nRandSeedMax, so successive reads give 0, 1, ..., 65533, 0, ...; the counter is static
        /// and shared by every caller.
        /// </summary>
        public static int RandSeed
        {
            get
            {
                if (nRandSeed >= nRandSeedMax)
                    nRandSeed = 0;
                return nRandSeed++;
            }
        }

        /// <summary>
        /// Mobile builds use the writable persistent folder and add a forward slash; other
        /// platforms use the streaming-assets folder and add a backslash, so callers append a bare
        /// file name.
        /// </summary>
        public static string DataPath {
            get
            {
                string data_path = Application.isMobilePlatform
                    ? (Application.persistentDataPath + "/")
                    : (Application.streamingAssetsPath + "\\");

                return data_path;
            }
        }

        private static int nRandSeed = 0;
        private const int nRandSeedMax = 65534;
        public static string strStreamAssetsDir
        {
            get
            {
                // Copied from GameUtils on first read and cached, so later changes to the
                // GameUtils value are not seen here; a null source is read again on each access.
                if (_strStreamAssetsDir == null) _strStreamAssetsDir = GameUtils.strStreamingAssetsDir;
                return _strStreamAssetsDir;
            }
        }
        public static string strPersistentDir
        {
            get
            {
                // Same one-time caching as strStreamAssetsDir.
                if (_strPersistentDir == null) _strPersistentDir = GameUtils.strPersistentDir;
                return _strPersistentDir;
            }
        }

        private static string _strStreamAssetsDir = null;
        private static string _strPersistentDir = null;
        

        public static string GetDataPath(string childPath)
        {
            // childPath is appended with no separator added. The persistent path is returned when
            // that file exists; otherwise the streaming-assets path is returned without checking
            // that it exists, so a file written to persistent storage overrides the packaged copy.
            string url = strPersistentDir + childPath;
            if (File.Exists(url))
            {
                return url;
            }
            else
            {
                string path = strStreamAssetsDir + childPath;
                return path;
            }
        }

        /// <summary>
        /// 得到Assetbundle下包括路径的文件名
        /// </summary>
        /// <param name="ab"></param>
        /// <param name="path">无路径文件名</param>
        /// <returns></returns>
        public static string GetAssetName(AssetBundle ab, string path)
        {
            // Returns the first bundle asset name that contains the lowercased path as a
            // substring, e.g. 'Hero.prefab' matches 'assets/ui/hero.prefab'. Because the test is a
            // substring match, an earlier name such as 'assets/ui/superhero.prefab' would be
            // returned first. Returns null when ab is null or nothing matches.
            if (ab != null)
            {
                string[] its = ab.GetAllAssetNames();
                foreach(var n in its)
                {
                    if (n.Contains(path.ToLower()))
                    {
                        return n;
                    }
                }
            }
            return null;
        }

        //替换为斜杠
        public static string Replace(string s)
        {
            return s.Replace("\\", "/");
        }


        /// <summary>
        /// 取得区服字串
        /// </summary>
        /// <param name="userID">用户ID编号</param>
        /// <returns></returns>
        public static string GetStrService(long userID)
        {
            // The service number is the four decimal digits just above the lowest nine of the ID.
            // For example, 12345000000001 / 1000000000 = 12345, and % 10000 = 2345, which gives
            // '2345' followed by the prompt text stored under 'Area'.
            long nService = ((userID / 1000000000) % 10000);
            return string.Format("{0}{1}", nService,
                                 PromptData.GetPrompt("Area"));
        }
        /// <summary>
        /// 取得本机IP
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIP()
        {
            string HostName = Dns.GetHostName();
            IPHostEntry IpEntry = Dns.GetHostEntry(HostName);
            // Takes the first address the resolver lists for this host; whether that is IPv4 or
            // IPv6 depends on the platform's ordering.
            IPAddress IpAdd = IpEntry.AddressList[0];
            return IpAdd.ToString();
        }

        public static void CopyTextToClip(string strText)
        {
            IOSUtils.CopyTextToClip(strText);
        }

        //取得IMEI
        public static string GetIMEI()
        {
            string imeiStr = null;

            return imeiStr;
        }

        /// <summary>
        /// 使用SHA-1加密 不可逆 返回加密后的字符串
        /// </summary>
        /// <param name="str_sha1_in">传入的字符串</param>
        public static string SHA1_Hash(string str_sha1_in)
        {
            // Hashes the UTF-8 bytes and returns 40 lowercase hex characters: BitConverter gives
            // 'AB-CD-...', and removing the dashes and lowercasing gives 'abcd...'.
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] bytes_sha1_in = System.Text.Encoding.UTF8.GetBytes(str_sha1_in);
            byte[] bytes_sha1_out = sha1.ComputeHash(bytes_sha1_in);
            string str_sha1_out = BitConverter.ToString(bytes_sha1_out);
            str_sha1_out = str_sha1_out.Replace("-", "").ToLower();
            return str_sha1_out;
        }

        /// <summary>
        /// UNSA签名算法
        /// </summary>
        /// <param name="parameters">所有参数</param>
        /// <param name="secret">密钥</param>
        /// <returns></returns>
        public static String getSignature(IDictionary<String, String> parameters, String secret)
        {
            // Sorting by key with the default string comparer makes the signed string independent
            // of the caller's dictionary order.
            IDictionary<String, String> sortedParams = new SortedDictionary<String, String>(parameters);
            IEnumerator<KeyValuePair<String, String>> pairs = sortedParams.GetEnumerator();
            StringBuilder queryStringBuilder = new StringBuilder();

            while (pairs.MoveNext())
            {
                String key = pairs.Current.Key;
                String value = pairs.Current.Value;
                if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
                {
                    // Only values are joined, not keys, and pairs with an empty key or value are
                    // left out. For example, {b:'2', a:'1', c:''} with secret 's' builds '1&2&',
                    // then '1&2', then '1&2s' before hashing.
                    queryStringBuilder.Append(value).Append("&");
                }
            }

            // Drops the trailing '&'; the secret is then appended directly with no separator.
            queryStringBuilder.Remove(queryStringBuilder.Length - 1, 1);
            queryStringBuilder.Append(secret);

            MD5 signMD5 = MD5.Create();
            byte[] hashBytes = signMD5.ComputeHash(Encoding.UTF8.GetBytes(queryStringBuilder.ToString()));
            StringBuilder formatHashStr = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                // 'X' formatting gives a single uppercase digit for bytes below 16, so a '0' is
                // prepended to keep two digits per byte, e.g. 0x0A becomes '0A'; the result is 32
                // uppercase hex characters.
                string byteStr = hashBytes[i].ToString("X");
                if (byteStr.Length == 1)
                {
                    formatHashStr.Append("0");
                }
                formatHashStr.Append(byteStr);
            }

            return formatHashStr.ToString();
        }

        public static string GetSignMD5()
        {
            string key = "this is DEV";
            key = "IOS";
            return key;
        }

        /// <summary>
        /// 将参数通过Key=Vale的形式传入URL
        /// </summary>
        /// <param name="strUrl">URL地址</param>
        /// <param name="parameters">所有参数</param>
        /// <returns></returns>
        public static String getUrlByKeyValue(String strUrl, IDictionary<String, String> parameters)
        {
            // Pairs are written in the dictionary's own enumeration order, without sorting or
            // escaping, and pairs with an empty key or value are skipped.
            IEnumerator<KeyValuePair<String, String>> pairs = parameters.GetEnumerator();
            StringBuilder queryStringBuilder = new StringBuilder();
            queryStringBuilder.Append(strUrl).Append("?");
            while (pairs.MoveNext())
            {
                String key = pairs.Current.Key;
                String value = pairs.Current.Value;

                if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
                {
                    queryStringBuilder.Append(key).Append("=").Append(value).Append("&");
                }
            }

            // Removes the last character. After at least one pair that is the trailing '&'; when
            // no pair was written it is the '?' itself, so a base URL with no usable pairs comes
            // back unchanged.
            queryStringBuilder.Remove(queryStringBuilder.Length - 1, 1);

            return queryStringBuilder.ToString();
        }

        //更新UIWrapContent滑动列表项的显示信息，需要调用一次
        public static void UpdateItem(UIScrollView scroll, UIWrapContent wrap, Transform item, int index)
        {
            // Does nothing unless the wrap content has an item initializer. realIndex is the
            // item's local position along the scroll axis divided by the item size and rounded,
            // e.g. y = -300 with itemSize 100 gives -3; it is passed along with the caller's
            // index. scroll must be non-null once this branch runs.
            if (wrap != null && wrap.onInitializeItem != null)
            {
                int realIndex = (scroll.movement == UIScrollView.Movement.Vertical) ?
                    Mathf.RoundToInt(item.localPosition.y / wrap.itemSize) : Mathf.RoundToInt(item.localPosition.x / wrap.itemSize);
                wrap.onInitializeItem(item.gameObject, index, realIndex);
            }
        }

        /// <summary>
        /// 根据索引和Drop格子的数量调整滑动条
        /// </summary>
        /// <param name="scroll">Drops的DragPanel组</param>
        /// <param name="grid">Drops的grid</param>
        /// <param name="tran">选中的Drop框</param>
        public static void SelectToggleByIndex(UIScrollView scroll, UIGrid grid, Transform tran)
        {
            if (scroll == null || grid == null || tran == null) return;
            //这里可以选择移动到背包的某个格子位置，要移动到的位置为tran
            //获得点击的Drop框
            int index = 0;
            // index becomes the count of active children up to and including tran, so the first
            // active child gives 1. Inactive children are not counted, and if tran is not in the
            // list the loop ends with the total active count.
            var its = grid.GetChildList();
            for (int i = 0; i < its.Count; i++)
            {
                if (its[i].gameObject.activeSelf)
                {
                    index++;
                }
                if (its[i] == tran) break;
            }
            //获得Drop框是第几个并且换算要移动的长度,如果超过剩余的长度就调整至最下面的位置
            float height = 0f;
            float length = 0f;
            if (scroll.movement == UIScrollView.Movement.Vertical)
            {
                // With index 5, cellHeight 100 and a panel 400 high, the cell's far edge is at
                // 500, so length is 100 and the view shifts by 100. When the cell already fits
                // (length <= 0), nothing moves.
                height = index * grid.cellHeight;
                length = height - scroll.panel.height;
                if (length > 0)
                {
                    // Reposition and ResetPosition first return the grid and the scroll view to
                    // their starting layout, so the shift below starts from a known origin rather
                    // than from the current scroll offset. Moving the transform by +length and the
                    // clip offset by -length together keeps the visible area fixed on screen while
                    // the content moves.
                    grid.Reposition();
                    scroll.ResetPosition();
                    scroll.transform.localPosition = new Vector3(scroll.transform.localPosition.x, scroll.transform.localPosition.y + length, scroll.transform.localPosition.z);
                    scroll.panel.clipOffset = new Vector2(scroll.panel.clipOffset.x, scroll.panel.clipOffset.y - length);
                }
            }
            else if (scroll.movement == UIScrollView.Movement.Horizontal)
            {
                // The horizontal case counts one extra cell, e.g. index 3 with cellWidth 100 gives
                // 400 before the panel width is subtracted.
                height = (index + 1) * grid.cellWidth;
                length = height - scroll.panel.width;
                if (length > 0)
                {
                    grid.Reposition();
                    scroll.ResetPosition();
                    scroll.transform.localPosition = new Vector3(scroll.transform.localPosition.x + length, scroll.transform.localPosition.y, scroll.transform.localPosition.z);
                    scroll.panel.clipOffset = new Vector2(scroll.panel.clipOffset.x - length, scroll.panel.clipOffset.y);
                }
            }
        }
        /// <summary>
        /// 解析包含Int值得字符串 
        /// (12;123|50;5)
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, int> ParseStringGetIntValue(string str)
        {
            // Input has the form 'key;value|key;value'. Empty segments are dropped, segments with
            // fewer than two ';' parts are skipped, parts after the second are ignored, and a
            // segment whose key or value fails to parse is skipped. For a repeated key the first
            // occurrence wins, e.g. '12;123|50;5|12;9|x;1' gives {12:123, 50:5}. str must not be
            // null.
            var map = new Dictionary<int, int>();
            string[] attr = str.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < attr.Length; i++)
            {
                string[] subAttr = attr[i].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (subAttr.Length > 1)
                {
                    int key = 0;
                    int value = 0;
                    if (int.TryParse(subAttr[0], out key) && int.TryParse(subAttr[1], out value) && !map.ContainsKey(key))
                    {
                        map[key] = value;
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// 解析包含Double值得字符串 
        /// (12;123|50;5)
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, double> ParseStringGetDoubleValue(string str)
        {
            // Same scheme as ParseStringGetIntValue, except the value is read by double.TryParse
            // under the current culture's number format.
            var map = new Dictionary<int, double>();
            string[] attr = str.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < attr.Length; i++)
            {
                string[] subAttr = attr[i].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (subAttr.Length > 1)
                {
                    int key = 0;
                    double value = 0;
                    if (int.TryParse(subAttr[0], out key) && double.TryParse(subAttr[1], out value) && !map.ContainsKey(key))
                    {
                        map[key] = value;
                    }
                }
            }
            return map;
        }


        /// <summary>
        /// 解析包含String值得字符串 
        /// (12;123|50;5)
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, string> ParseStringGetStringValue(string str)
        {
            // Same splitting, but the value is kept as raw text, so only the key has to parse; the
            // first occurrence of a key still wins.
            var map = new Dictionary<int, string>();
            string[] attr = str.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < attr.Length; i++)
            {
                string[] subAttr = attr[i].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (subAttr.Length > 1)
                {
                    int key = 0;
                    if (int.TryParse(subAttr[0], out key) && !map.ContainsKey(key))
                    {
                        map[key] = subAttr[1];
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// 解析字符串，得到一个ID,String的列表
        /// </summary>
        /// <returns></returns>
        public static List<IntStringClass> GetIntStringList(string str)
        {
            // Unlike the dictionary parsers, this keeps every segment with an integer key, in
            // input order, so '1;a|1;b' yields two entries.
            var list = new List<IntStringClass>();
            string[] attr = str.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < attr.Length; i++)
            {
                string[] subAttr = attr[i].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (subAttr.Length > 1)
                {
                    int key = 0;
                    if (int.TryParse(subAttr[0], out key))
                    {
                        IntStringClass temp = new IntStringClass();
                        temp.nKey = key;
                        temp.strValue = subAttr[1];
                        list.Add(temp);
                    }
                }
            }
            return list;
        }

        //读取本地和IPA的XML配置
        public static void LoadXml(string xmlPath, string rootName, Action<XmlElement> action)
        {
            // The text comes from FileSystem's loader. Clearing XmlResolver stops the parser from
            // fetching external DTDs or entities. rootName is evaluated as an XPath expression,
            // and only its first match is walked.
            string text = FileSystem.Instance().LoadXml(xmlPath);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);
            XmlNode xn = doc.SelectSingleNode(rootName);
            XmlChildren(xn, action);
        }
        public static void XmlChildren(XmlNode node, Action<XmlElement> action)
        {
            // Visits only the direct children of node, not deeper descendants, and passes on
            // element nodes only, so text, comment and whitespace nodes are skipped. node must be
            // non-null.
            if (node.HasChildNodes)    //判断是否存在子节点
            {
                //循环遍历所有的子节点
                for (XmlNode xn = node.FirstChild; xn != null; xn = xn.NextSibling)
                {
                    //把当前节点赋值为XmlElement类型
                    XmlElement xe = xn as XmlElement;
                    //判断是否为空
                    if (xe != null)
                    {
                        if (action != null)
                        {
                            action(xe);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 传入参数到URL，拼成该字符串。常用于HTTP请求URL的拼接
        /// </summary>
        /// <param name="paramDict"></param>
        /// <returns></returns>
        public static string GetJsonParamString(Dictionary<string, string> paramDict)
        {
            string result = "";
            if (paramDict == null) return result;
            var it = paramDict.GetEnumerator();
            while (it.MoveNext())
            {
                // Each pair becomes 'key=value | ', including after the last pair, so {a:1, b:2}
                // gives 'a=1 | b=2 | '; a null dictionary gives an empty string.
                result += it.Current.Key + "=" + it.Current.Value + " | ";
            }
            return result;
        }

        //获得游戏对象路径
        public static string GetGameObjectPath(GameObject g)
        {
            // Walks up the parent chain and prepends '/name' at each level, so Leaf under Child
            // under Root yields '/Root/Child/Leaf'.
            var parent = g.transform;
            var strPath = new StringBuilder();
            while (parent != null)
            {
                string name = "/" + parent.name;
                strPath.Insert(0, name);
                parent = parent.transform.parent;
            }
            return strPath.ToString();
        }
    }
}
