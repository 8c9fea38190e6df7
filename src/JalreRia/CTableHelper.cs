/*
 * Table loader that reads table text either from an assigned AssetBundle, synchronously or
 * asynchronously, or directly from disk. SetGameDataBundle must run first; with no bundle the
 * synchronous load returns null and the asynchronous load calls back with null at once.
 * Asynchronous requests are queued in lstLoadAsset and only reach their callbacks when
 * UpdateLoadFile is polled.
 */
using System;
using GameData;
using System.IO;
using UnityEngine;
using Framework;
using Global;
using System.Collections.Generic;
using GameModel;

namespace JalreRia
{
    public class CTableHelper : TableHelper
    {
        public class BundleAsyncData
        {
            public string strFile;
            public AssetBundleRequest request;
            public System.Action<byte[]> callback;
        }
        
        /// <summary>
        /// Pending async loads, drained by UpdateLoadFile as their requests finish.
        /// </summary>
        public List<BundleAsyncData> lstLoadAsset = new List<BundleAsyncData>();
        public AssetBundle tbBundle { get; set; }
        
        public void SetGameDataBundle(AssetBundle bundle)
        {
            this.tbBundle = bundle;
        }

        public override byte[] LoadBundleFile(string strFile)
        {
            if(tbBundle != null)
            {
                TextAsset kFile = null;
                // Table names map to bundle assets such as Assets/item.txt for "item"; a missing
                // asset yields null.
                string strUrl = string.Format("Assets/{0}.txt", strFile);
                kFile = tbBundle.LoadAsset<TextAsset>(strUrl);
                if( kFile != null )
                {
                    return kFile.bytes;
                }
            }
            return null;
        }

        public override void LoadBundleFileAsync(string strFile, System.Action<byte[]> callback)
        {
            if(tbBundle != null)
            {
                AssetBundleRequest kFile = null;
                string strUrl = string.Format("Assets/{0}.txt", strFile);
                kFile = tbBundle.LoadAssetAsync<TextAsset>(strUrl);

                BundleAsyncData data = new BundleAsyncData();
                data.strFile = strFile;
                data.request = kFile;
                data.callback = callback;
                this.lstLoadAsset.Add(data);
            }else
            {
                if(callback != null)
                    callback(null);
            }
        }

        public override void UpdateLoadFile()
        {
            if( this.lstLoadAsset != null && this.lstLoadAsset.Count > 0)
            {
                // The index advances only when nothing is removed, because RemoveAt shifts the
                // next entry into slot i.
                for(int i = 0; i < this.lstLoadAsset.Count;)
                {
                    BundleAsyncData data = this.lstLoadAsset[i];
                    if(data.request != null && data.request.isDone)
                    {
                        TextAsset ass = data.request.asset as TextAsset;
                        if(data.callback != null)
                        {
                            // A finished request whose asset is not a TextAsset reports null bytes
                            // to its callback.
                            data.callback(ass != null ? ass.bytes : null);
                        }
                        this.lstLoadAsset.RemoveAt(i);
                    }else
                    {
                        i++;
                    }
                }
            }
        }

        public override byte[] LoadTableTxt(string path, string filename)
        {
            byte[] bytes = null;
            // The first nine characters of filename are dropped, so it must be at least nine long
            // or Substring throws; for example "abcdefghiItem" becomes "Item.txt" under path.
            filename = filename.Substring(9);
            string tempPath = path + filename + ".txt";
            if (File.Exists(tempPath))
            {
                bytes = File.ReadAllBytes(tempPath);
                return bytes;
            }
            return null;
        }
        
    }
}
