using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameData
{
    /// <summary>
    /// A pack of named binary entries, written to and read from one file: an entry count, then for
    /// each entry its name and its bytes (length first).
    /// </summary>
    public class BinerySerialize
    {
        private string m_strPath = null;
        private Dictionary<string, byte[]> m_dictEntry = new Dictionary<string, byte[]>();

        /// <summary>
        /// Starts an empty pack that SaveStream writes to strPath.
        /// </summary>
        public void BuildSerialize(string strPath)
        {
            m_strPath = strPath;
            m_dictEntry.Clear();
        }

        public void Write(string strName, byte[] data)
        {
            m_dictEntry[strName] = data ?? new byte[0];
        }

        public void Write(string strName, string strText)
        {
            Write(strName, Encoding.UTF8.GetBytes(strText ?? ""));
        }

        public byte[] Read(string strName)
        {
            byte[] data;
            return m_dictEntry.TryGetValue(strName, out data) ? data : null;
        }

        public bool HasData()
        {
            return m_dictEntry.Count > 0;
        }

        public void SaveStream()
        {
            if (string.IsNullOrEmpty(m_strPath))
            {
                return;
            }
            string strDir = Path.GetDirectoryName(m_strPath);
            if (!string.IsNullOrEmpty(strDir))
            {
                Directory.CreateDirectory(strDir);
            }
            using (BinaryWriter bw = new BinaryWriter(File.Create(m_strPath)))
            {
                bw.Write(m_dictEntry.Count);
                foreach (KeyValuePair<string, byte[]> pair in m_dictEntry)
                {
                    bw.Write(pair.Key);
                    bw.Write(pair.Value.Length);
                    bw.Write(pair.Value);
                }
            }
        }

        /// <summary>
        /// Reads a pack from the data folder; false when the file is missing.
        /// </summary>
        public bool ReadDeserialize(string strFile)
        {
            m_dictEntry.Clear();
            string strPath = strFile;
            if (!File.Exists(strPath) && FileSystem.Instance() != null)
            {
                strPath = FileSystem.Instance().GetResDirByPath(strFile) + strFile;
            }
            if (!File.Exists(strPath))
            {
                return false;
            }
            using (BinaryReader br = new BinaryReader(File.OpenRead(strPath)))
            {
                int nCount = br.ReadInt32();
                for (int i = 0; i < nCount; i++)
                {
                    string strName = br.ReadString();
                    int nLen = br.ReadInt32();
                    m_dictEntry[strName] = br.ReadBytes(nLen);
                }
            }
            return true;
        }
    }
}
