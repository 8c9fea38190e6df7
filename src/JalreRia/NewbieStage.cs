/*
 * Battle stage for the intro sequence. It adds no components and sends no battle-ready request.
 * Each frame it hides the current hero's name. Its next scene is the current stage ID plus one.
 * When the stage finishes, it clears the skill model and team data, then either announces that
 * loading is complete (if the logic server is connected) or sends the world into the
 * waiting-to-enter state.
 */
using GameData;
using UnityEngine;
using Msg.ClientMessage;

namespace JalreRia
{
    /// <summary>
    /// 前导场景
    /// </summary>
    class NewbieStage : BattleStage
    {
       
        public NewbieStage(StageLayer layer)
            : base(layer)
        {
        }
      

        public override void InitComponent()
        {
     
         
        }

    
        protected override void GoToNextScene()
        {
          

            // For example, current stage 5 switches to stage 6.
            int nNextScene = m_CurScene.GetStageID() + 1;
 
            SwitchStage(nNextScene);

  
        }

        public override void OnCurStageOK()
        {
            GameModel.SkillModelData data = GameModel.ModelLayer.Instance.skillModelData;
            data.ClearModelData();
           

            WorldManager.ms_TeamMgr.ClearTeamData();
            // The broadcast path is taken only while the logic server connection is up; otherwise
            // the world state changes instead.
            if (RpcNet.Instance.IsConnect(ServerType.LOGIC))
            {
                Global.Messenger.Broadcast(DgMsgID.NewbieDLLLoadedOK);
            }
            else
            {
              WorldManager.Instance().ProMsgToState((int)GameConsts.GAME_STATE_WAITENTERING);
            }
        }

       

        protected override void ReqBattleReady()
        {
        }

        public override void Update()
        {
            base.Update();
            EntityBase entity = WorldManager.Instance().GetCurHero();
            // The check runs every frame, so a name that gets switched back on is hidden again on
            // the next frame.
            if (entity != null && entity.IsNameRender())
            {
                entity.SetNameRender(false);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        
        }

        public override void CreateFinished()
        {
            base.CreateFinished();
        }

    }
}
