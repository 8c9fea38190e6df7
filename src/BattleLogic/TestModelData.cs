/*
 * Loads a binary resource from the Unity Resources folder under modeldata/ and wraps its bytes in
 * a BinaryReader over an in-memory stream; a missing asset is logged as an error and gives null.
 */
using System.IO;
using UnityEngine;

namespace BattleLogic
{
    internal class TestModelData
    {
        public BinaryReader GetModelData(string modelname)
        {
            string dataPath = "modeldata/" + modelname;

            Object obj = Resources.Load(dataPath);

            //加载完成
            if (obj != null)
            {
                //获取数据 并闯将二进制序列化对象
                byte[] str = (obj as TextAsset).bytes;
                MemoryStream memStream = new MemoryStream(str);
                BinaryReader br = new BinaryReader(memStream);

                //卸载asset
                Resources.UnloadAsset(obj);

                // The caller owns the returned reader and its MemoryStream and must dispose of
                // them.
                return br;
            }
            else
            {
                Debug.LogError("Load ModelData error:" + modelname);
                return null;
            }
        }


    }
}
