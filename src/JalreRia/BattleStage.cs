using LuaInterface;
using ProtoBuf;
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

		void ReqSwitchStage(){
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
