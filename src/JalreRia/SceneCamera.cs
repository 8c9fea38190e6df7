using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Camera animations of a scene (a boss entrance, a scenic pan): the animation asset is made
    /// in the scene and the camera follows it while it plays; a reset sends the camera back to
    /// the hero. The stage is told when a camera animation starts and stops.
    /// </summary>
    public class SceneCamera : GameComponent
    {
        private GameObject m_objCameraAni;
        private string m_strPlaying;

        public bool IsPlaying
        {
            get { return m_objCameraAni != null; }
        }

        public void OnCameraAni(bool bReset, string strResName)
        {
            if (bReset)
            {
                StopCameraAni();
                return;
            }
            if (string.IsNullOrEmpty(strResName) || strResName == m_strPlaying)
                return;
            StopCameraAni();
            m_strPlaying = strResName;
            AssetManager manager = AssetManager.globalAssetManager;
            if (manager == null || !manager.LoadAssetObject(strResName, OnCameraAniLoaded))
                m_strPlaying = null;
        }

        private void OnCameraAniLoaded(string strAssetID, Object asset)
        {
            if (asset == null || strAssetID != m_strPlaying)
                return;
            m_objCameraAni = Object.Instantiate(asset) as GameObject;
            if (m_objCameraAni == null)
                return;
            LSSingleton<CameraManager>.Instance.SetCameraTarget(m_objCameraAni);
            SendToStage(StageLayerMsgID.EnSCState_StartCameraAnimation);
        }

        private void StopCameraAni()
        {
            m_strPlaying = null;
            if (m_objCameraAni == null)
                return;
            Object.Destroy(m_objCameraAni);
            m_objCameraAni = null;
            LSSingleton<CameraManager>.Instance.ResetCameraParam();
            EntityBase hero = WorldManager.Instance().GetCurHero();
            if (hero != null)
                LSSingleton<CameraManager>.Instance.SetCameraTarget(hero.objMain);
            SendToStage(StageLayerMsgID.EnSCState_StopCameraAnimation);
        }

        private static void SendToStage(StageLayerMsgID msg)
        {
            StageLayer stage = WorldManager.Instance().GetLayer<StageLayer>();
            if (stage != null)
                stage.ProcessMsg((int)msg, MsgDispatchDir.FromParentToChild, null, 0);
        }

        public override void Destroy()
        {
            if (m_objCameraAni != null)
                Object.Destroy(m_objCameraAni);
            m_objCameraAni = null;
            base.Destroy();
        }
    }
}
