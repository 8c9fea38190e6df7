using System.Collections.Generic;

namespace JalreRia
{
    /// <summary>
    /// Something that collects assets to load before it is used (a scene, an entity, a weapon,
    /// an avatar). Callers add asset ids, effects, audio, commanders, models and behaviour trees;
    /// the implementer loads them.
    /// </summary>
    public interface IPreLoad
    {
        void AddPreLoadAsset(string strAssetID);
        void AddPreLoadAsset(string strAssetID, string preLoad_poolName);
        void AddToGlobalTplAssetId(int templateID, int useEnvir, int matchType, bool isWatchEntity);
        void AddPreLoadAssets(List<string> strAssetIDs);
        void AddPreLoadEffect(string strEffectID);
        void AddEffectImage(string strAssetID);
        void AddPreLoadCommander(int nCommanderID);
        void AddProLoadLSModel(string strModelName);
        void AddPreLoadBehaviorTree(string treeName);
        void AddPreLoadAudio(string strAudioID);
    }
}
