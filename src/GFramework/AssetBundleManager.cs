using System.Collections.Generic;
using UnityEngine;

namespace GFramework
{
    /// <summary>
    /// Asset bundles that stay loaded for the whole run (shaders, fonts, common UI), loaded once
    /// by path and handed to the asset manager, which keeps them with its own bundles.
    /// </summary>
    public class AssetBundleManager
    {
        private static AssetBundleManager s_Instance;

        public static AssetBundleManager Instance()
        {
            if (s_Instance == null)
                s_Instance = new AssetBundleManager();
            return s_Instance;
        }

        /// <summary>Resident bundles by bundle path.</summary>
        public Dictionary<string, AssetBundle> dictResidentAssetBundle = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Loads a bundle to keep for the run (once); null when the file cannot be loaded.
        /// </summary>
        public AssetBundle LoadResidentAssetBundle(string strBundlePath)
        {
            AssetBundle bundle;
            if (dictResidentAssetBundle.TryGetValue(strBundlePath, out bundle))
                return bundle;
            bundle = AssetBundle.LoadFromFile(GameUtils.GetResourcePath(strBundlePath));
            if (bundle == null)
            {
                Debug.LogError("AssetBundleManager: cannot load resident bundle " + strBundlePath);
                return null;
            }
            dictResidentAssetBundle[strBundlePath] = bundle;
            return bundle;
        }

        public void UnloadAll()
        {
            foreach (KeyValuePair<string, AssetBundle> pair in dictResidentAssetBundle)
            {
                if (pair.Value != null)
                    pair.Value.Unload(true);
            }
            dictResidentAssetBundle.Clear();
        }
    }
}
