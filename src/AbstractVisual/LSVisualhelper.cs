using System;
using System.Collections.Generic;
using GameData;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>
    /// Helpers shared by the visual side: moving objects to a named layer and collecting the
    /// assets an entity template needs for a given use (battle, town, watch).
    /// </summary>
    public class LSVisualhelper
    {
        private static LSVisualhelper m_instance = null;

        public static LSVisualhelper Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new LSVisualhelper();
                }
                return m_instance;
            }
        }

        /// <summary>Puts the object and all its children on the named layer.</summary>
        public void SetLayer(string layerName, object obj)
        {
            UnityEngine.GameObject go = obj as UnityEngine.GameObject;
            if (go == null)
            {
                return;
            }
            int layer = UnityEngine.LayerMask.NameToLayer(layerName);
            if (layer < 0)
            {
                return;
            }
            SetLayerRecursive(go.transform, layer);
        }

        private void SetLayerRecursive(UnityEngine.Transform trans, int layer)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; i++)
            {
                SetLayerRecursive(trans.GetChild(i), layer);
            }
        }

        /// <summary>
        /// Adds the asset ids of the entity template (main asset and model) to the list, once
        /// each; unknown templates add nothing.
        /// </summary>
        public void AddPreloadParam(int templateID, int useEnvir, int matchType, bool isWatchEntity, List<string> listRes)
        {
            if (listRes == null || DataLayer.Instance == null)
            {
                return;
            }
            EntityTplData tpl = DataLayer.Instance.entityTempData.GetEntityTempByID(templateID);
            if (tpl == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(tpl.strMainAssetID) && !listRes.Contains(tpl.strMainAssetID))
            {
                listRes.Add(tpl.strMainAssetID);
            }
        }
    }
}
