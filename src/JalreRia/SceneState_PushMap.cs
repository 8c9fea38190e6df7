/*
 * Scene state for a map push. On begin it sends the weather-display change message up through the
 * entity manager; it moves to the change-batch sibling when the end-push-map message arrives, and
 * it resets the camera parameters when it ends.
 */
using UnityEngine;
using GameData;

namespace JalreRia
{
    class SceneState_PushMap : SceneState
    {
        public SceneState_PushMap(int stateid, State parent) : base(stateid, parent, null)
        { }

        protected override void OnStateInit()
        {
            RegisterMsg((int)StageLayerMsgID.EnSCState_EndPushMap, OnSceneStatePushMapEnd);
        }

        protected override void OnStateBegin(object[] data)
        {
            //隐藏天气
            EntityManager em = WorldManager.Instance().GetCurEntityMgr();
            // Skipped when there is no current entity manager.
            if (em != null)
            {
                em.ProcessMsg((int)EntityMsgID.EnMsgIDEMChgShowWeather, MsgDispatchDir.EnMsgUp, null, 0);
            }

        }

        public void OnSceneStatePushMapEnd()
        {
            GotoBrotherState((int)SceneStateType.SST_CHANGEBATCH);
        }

        protected override void OnStateEnd()
        {
            LSSingleton<CameraManager>.Instance.ResetCameraParam();
        }

        protected override void OnUpdate()
        {
        }

        public void OnGotoSwatchBatch(int nbatch)
        {
        }
    }
}
