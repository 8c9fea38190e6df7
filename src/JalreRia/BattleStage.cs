using System.Collections.Generic;
using BattleLogic;
using GameData;
using LuaInterface;
using ProtoBuf;
using protocol;
using UnityEngine;

namespace JalreRia
{
    class BattleStage : Copy
    {
        public BattleStage(StageLayer layer) : base(layer)
        {

        }

        protected override void GoToNextScene()
        {
			ReqSwitchStage ();
		}

		/// <summary>
		/// No server switches a stage-layer copy's stages: the copy's next stage in the tables
		/// (PVMParam) is made here as SwitchStage does; after its last stage the copy is over and
		/// its score is asked for, as the battle's settlement does.
		/// </summary>
		void ReqSwitchStage(){
			sPVMParamInfo next = sPVMParamInfo.Clear;
			if (DataLayer.Instance.globalData.GetNextPVMParamInfo(GetCurSceneID(), ref next))
			{
				SwitchStage(next.nStageTempID);
				return;
			}
			OnCopyOver();
			Global.Messenger.Broadcast(DgMsgID.Battle_End);
			ReqGetScore();
		}

		void ReqGetScore()
		{
			ScoreParam score = m_layer.GetScoreParam();
			C2SBattleGetScoreRequest request = new C2SBattleGetScoreRequest();
			request.is_winner = 1;
			request.allcopy = 1;
			request.killed_unit_cnt = score.nAllKillCount;
			request.time = (long)score.fCurCostTime;
			request.signature = GameUtility.GetSign(request);
			RpcNet.stubBattleSevice.GetScore(RpcNet.Instance.SetCallBack(ResGetScore), request, null);
		}

		/// <summary>The score reply updates the player's copies and profile and opens the win screen.</summary>
		void ResGetScore(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
		{
			if (errorStub != null)
			{
				Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, "UGUI_Prompt_TipsCtrl", ((Error)errorStub).code);
				return;
			}
			C2SBattleGetScoreResponse response = responseStub as C2SBattleGetScoreResponse;
			if (response == null || response.response == null)
			{
				LSLog.LogError("BattleStage.ResGetScore: no score");
				return;
			}
			Global.Messenger.Broadcast<List<PlayerCopyInfo>>(DgMsgID.DgMsgID_Player_CopyInfoUpdate, response.copyinfo);
			Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.DgMsgID_Player_ProfileInfoUpdate, response.profile);
			// The win screen shows the copy's score, grade, stars, time and prizes.
			BattleScoreInfo info = response.response;
			BattleScoreData scoreData = new BattleScoreData { copyId = info.copyid, score = info.score, grade = info.grade, stars = info.star, time = info.time };
			scoreData.prize_show_item.AddRange(info.prize_show_profile);
			scoreData.prize_show_item.AddRange(info.prize_show_item);
			Global.Messenger.Broadcast<string, object>(DgMsgID.DgMsgID_UICtrlOpenWithParam, "UGUI_PvmWinCtrl", scoreData);
		}

		void ResSwitchStage(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub){
		}


        /// <summary>
        /// No server places the stage-layer battle: its ready is answered at once, and the scene
        /// hears that entering is OK.
        /// </summary>
        protected override void ReqBattleReady()
        {
            if (m_CurScene != null)
                m_CurScene.ProcessMsg((int)GameMsg.MSG_NTF_ENTERING_OK, MsgDispatchDir.FromParentToChild, null, 0);
        }

        /// <summary>The stage is made: the stage layer's fight score counts the fight from here (a later stage's start keeps it running).</summary>
        public override void CreateFinished()
        {
            base.CreateFinished();
            m_layer.ProcessMsg((int)MsgIDEnum.FIGHT_START);
        }

        public override void InitComponent()
        {
            AddComponent<Recount>();
            AddComponent<NewResult>();
            // Kept so CheckAutoFight can use it.
            m_autoFightComp = AddComponent<AutoFightData>();
			forceSyncReferee = AddComponent<ForceSyncReferee>();
		}
        public override void CheckAutoFight(ref Vector3 vec)
        {
            // Returning early leaves vec unchanged, as it is in any stage outside IsInPvmNormal.
            if (m_autoFightComp == null) return;
            if (!IsInPvmNormal()) return;
            m_autoFightComp.CheckAutoFight(ref vec);
        }
    }
}
