/*
 * Callback contract receiving an asset id and the loaded UnityEngine.Object.
 */
using System;

namespace JalreRia
{ 
    public interface ILoadResult
    {
        void LoadFinishedEx(string strAssetID,UnityEngine.Object obj);
    }
}
