/*
 * Keeps the app's local version string: when the asset loader reports the version asset, its text
 * goes into localVersion and is written as a line to version.txt under the persistent data path.
 * Both file helpers build their path as path plus "//" plus name.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;

namespace GameModel
{
	public class VersionData : ModelData
	{
        public string localVersion = "";
        public static int nAppVersion = 11;
		public override bool Initialize()
		{
            return true;
		}
        public void initVersion()
        {
        }
        private ArrayList LoadFile(string path, string name)
        {
            StreamReader streamReader = null;
            string tempLine = "";
            ArrayList arrayList;
            try
            {
                string str = File.ReadAllText(path + "//" + name);
                streamReader = File.OpenText(path + "//" + name);
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                // A file that cannot be read is logged and yields null instead of a list.
                return null;
            }
            arrayList = new ArrayList();
            tempLine = streamReader.ReadLine();
            while (tempLine != null)
            {
                arrayList.Add(tempLine);
                tempLine = streamReader.ReadLine();
            }
            streamReader.Close();
            streamReader.Dispose();
            return arrayList;
        }

        private void CreateFile(string path, string name, string info)
        {
            StreamWriter sw;
            FileInfo t = new FileInfo(path + "//" + name);
            // An existing file gets the line appended, so each load adds one more line.
            if (!t.Exists)
            {
                // create a write text file  
                sw = t.CreateText();
            }
            else
            {
                // open file   
                sw = t.AppendText();
            }
            //Write a line of text   
            sw.WriteLine(info);
            //Close the file  
            sw.Close();
            sw.Dispose();
        }
        public void OnLoadCallBack(string strAssetID, UnityEngine.Object obj)
        {
            if (strAssetID == "RC_version")
            {
                // A null asset stores and writes an empty version.
                localVersion = obj != null ? obj.ToString() : "";
                CreateFile(Application.persistentDataPath, "version.txt", localVersion);
            }
        }
	}
}
