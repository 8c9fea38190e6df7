/*
 * A plain data holder with two public fields and no behavior.
 */
using System;
using UnityEngine;


namespace JalreRia
{
    public class CLoadResultData
    {
        public string strAssetID;   //UIRoot或prefab名字  
        public UnityEngine.Object obj;            //目标Object 
    }
}
