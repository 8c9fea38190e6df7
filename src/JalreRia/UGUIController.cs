/*
 * Extends UIController so that a Canvas on the controlled object is looked up on demand, the
 * view's asset bundle and every child asset listed in its bundle info are queued for preloading,
 * and the newbie-guide check passes only once the viewer exists, has a UI object and has finished
 * creating.
 */
using LS;
using UnityEngine;
using Fm.CustomObject;
using GameData;
using UE;

namespace JalreRia
{
    public class UGUIController : UIController
    {
        private Canvas m_canvas;

        public  Canvas canvas
        {
        get
        {
                // The lookup runs only while no Canvas is cached, so after the first successful
                // call the stored component is returned.
                if(m_canvas == null)
                    m_canvas = m_Obj.gameObject.GetComponent<Canvas>();
                return m_canvas;
            }
        }

        public override void StageLoadViewer()
        {
            m_uiSystem.AddPreLoadAsset(strAssetID);
            ResourselistData resinfo = FileSystem.Instance().GetResData();
            sAssetInfo outAssetInfo = sAssetInfo.zero;
            resinfo.GetAssetBundleInfo(strAssetID, ref outAssetInfo);
            // Each child asset found in the bundle info is registered twice, as a preload asset
            // and as a used atlas.
            if (outAssetInfo.childListAssetID != null && outAssetInfo.childListAssetID.Count > 0)
            {
                int count = outAssetInfo.childListAssetID.Count;
                for (int i = 0; i < count; i++)
                {
                    m_uiSystem.AddPreLoadAsset(outAssetInfo.childListAssetID[i]);
                    m_uiSystem.AddUseAtlas(outAssetInfo.childListAssetID[i]);
                }
            }
        }
        
        public override bool CheckNewBieGuideAllOK()
        {
            if (viewer == null) return false;
            if (viewer.m_objUI == null) return false;
            if (!viewer.m_bCreatFinish) return false;
            return true;
        }
    }
}
