/*
 * Lobby scene that adds a scene camera, hides the current hero once creation finishes, and each
 * frame adds queued temporary entities to the copy stage.
 */
using UnityEngine;
using GameData;
using TelneTro.Data.GameMode;
using midelia;

namespace JalreRia
{
    class LobbyScene : Scene
    {
        private long _GUID = 99999900000L;
        private float timeDown = 30;

        public LobbyScene(Copy stage) : base(stage)
        { }

        public override bool Init()
        {
            base.Init();
            // The config value replaces the field's initial value of 30.
            timeDown = GameData.DataLayer.Instance.gameConfigData.m_fReportDataTime;
            return true;
        }

        //创建场景完毕需要做的
        public override bool Create()
        {
            base.Create();
            return true;
        }

        // 各个空间创建
        public override void InitComponent()
        {
            //场景相机
            AddComponent<SceneCamera>();
        }

        //所有信息都已经创建好
        public override void CreateFinished()
        {
            EntityBase hero = WorldManager.Instance().GetCurHero();
            if (hero != null)
            {
                // The hero is both disabled and not rendered, so it neither acts nor shows in the
                // lobby.
                hero.SetEnable(false);
                hero.SetRender(false);
            }
        }

        public override void Update()
        {
            base.Update();

            //处理临时的对象
            int nCount = m_listTeampEntityParam.Count;
            if (nCount > 0)
            {
                sEntityConstructionParam param;
                for (int i = 0; i < nCount; ++i)
                {
                    param = m_listTeampEntityParam[i];
                    // Entries with nTempID 0 are not added, and the list is cleared afterwards, so
                    // such entries are dropped rather than retried.
                    if (param.nTempID != 0)
                        m_CopyStage.AddObjToScene(m_listTeampEntityParam[i]);
                }
                m_listTeampEntityParam.Clear();
            }
        }
    }
}
