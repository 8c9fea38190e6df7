/*
 * Base character state in a hierarchical state machine. It records the latest attack or ultimate
 * key for combo linking, the free-action flags that animation events raise, and the parameters
 * passed on entry; OnStateEnd clears the key, the flags and the parameters. Child states reach
 * their entity and Action by walking up the parent chain to the root, which holds the Action given
 * to its constructor. Helper methods move to child or sibling states through the base State's
 * sub-state calls.
 */
using UnityEngine;
using GameData;
namespace JalreRia {
	//========================
	//角色状态基类
	//========================
	public class EntityState : State {
		public object[] NtfParameter { get { return m_ntfParameter; } }
		/// <summary>
		/// Only the root state (the one with no parent) reads this; GetEntity and GetAction on
		/// child states defer to the parent instead.
		/// </summary>
		private Action _baseAction;
		protected string strCurStep = null;     //当前动作
		protected Action m_action = null;
		protected AttributeComp m_attr = null;

		protected InputKeyDefine m_preInputKey;   //记录最近可供技能连接的输入按键
		protected BeHitActing m_beHitActing = null;     //派生动作

		protected object[] m_ntfParameter = null;

		//是否进入过了技能状态
		protected bool bIsInSkillState = false;

		//-------------------
		//主要控制条件
		protected bool m_bRunFree = false;
		protected bool m_bAckFree = false;
		protected bool m_bParryFree = false;
		protected bool m_bIsHitBack = false;
		protected bool m_bJumpAckFree = false;
		protected bool m_bIsPre_Jump = false;

		//---------------------------
		//构造
		public EntityState(Action baseAction)
			: base(-1, null) {
			_baseAction = baseAction;

			m_preInputKey = InputKeyDefine.None;
		}
		public EntityState(int stateid = -1, State parent = null, Action baseAction = null)
			: base(stateid, parent) {
			_baseAction = baseAction;

			m_preInputKey = InputKeyDefine.None;
		}
		//进入状态
		protected override void OnStateBegin(object[] parameter) {
			// The parameters are stored before the base call, so they are already set when the
			// base begin logic runs, and they stay available until OnStateEnd sets them back to
			// null.
			m_ntfParameter = parameter;

			base.OnStateBegin(parameter);
		}
		//状态结束
		protected override void OnStateEnd() {
			base.OnStateEnd();

			// m_action is assigned by derived states, and while it is null there is no action to
			// notify.
			if (m_action != null)
				m_action.OnEntityStateEnd();

			//控制条件结束
			m_preInputKey = InputKeyDefine.None;
			m_bRunFree = false;
			m_bAckFree = false;
			m_bParryFree = false;
			m_bIsHitBack = false;
			m_bJumpAckFree = false;
			m_bIsPre_Jump = false;
			m_ntfParameter = null;
		}
		//键盘处理
		public virtual void OnKeyDown(object obj) {
			if (!GameSetManager.Instance().IsCurModeInNormal())
				return;
			//记录可供技能连接的输入按键

			InputKeyDefine key = (InputKeyDefine)obj;
			// While parry-free is set, attack and ultimate presses are not recorded and the
			// earlier key stays. Other keys never overwrite the stored key.
			if (!m_bParryFree) {
				if (key == InputKeyDefine.Attack ||
					key == InputKeyDefine.Ultimate) {
					m_preInputKey = key;
				}
			}
		}
		//事件处理
		public override void OnAnimationEvent(AniEventType type, object[] obj) {
			base.OnAnimationEvent(type, obj);
			if (!GameSetManager.Instance().IsCurModeInNormal())
				return;
			// A state with ID 0 ignores the free-action events.
			if (StateID == 0)
				return;

			switch (type) {
				case AniEventType.AET_AckFree: {
						//受击结束的自由动作监测
						string animName = (string)obj[0];
						if (string.IsNullOrEmpty(animName)) {
							m_bAckFree = true;
						} else {
							if (animName.Equals(GetAction().GetCurAniName())) {
								m_bAckFree = true;
							}
						}
					}
					break;
				case AniEventType.AET_RunFree: {
						//受击结束的自由动作监测
						string animName = (string)obj[0];
						if (string.IsNullOrEmpty(animName)) {
							m_bRunFree = true;
						} else {
							if (animName.Equals(GetAction().GetCurAniName())) {
								m_bRunFree = true;
							}
						}
					}
					break;
			}
		}

		protected override void OnUpdate() {
			base.OnUpdate();

			EntityBase thisEntity = GetEntity();

			// The flag is cleared before the finish message is dispatched downward, so the message
			// goes out once for each time the flag is set.
			if (thisEntity != null && thisEntity.GetSwopHeroFlag()) {
				thisEntity.SetSwopHeroFlag(false);
				thisEntity.ProcessMsg((int)MsgEntityDefine.EEntity_FinishSwopHero, MsgDispatchDir.MDD_Down, null, 0);
			}
		}

		//跳转下一状态
		public void SetNextSubState(int stateid) {
			NextSubStateID = stateid;
		}
		//跳转子状态
		public bool GotoSubState(int stateid) {
			return SetSubState(stateid, null);
		}
		//跳转子状态
		public bool GotoSubState(int stateid, params object[] command) {
			return SetSubState(stateid, command);
		}
		//跳转父同级状态
		public bool GotoBrotherState(int stateid) {
			// This requires a parent that is an EntityState; on the root state the parent is null
			// and the call throws.
			return ((EntityState)GetParent()).GotoSubState(stateid, (object[])null);
		}
		// 跳转父同级状态
		public bool GotoBrotherState(int stateid, object[] command) {
			return ((EntityState)GetParent()).GotoSubState(stateid, command);
		}
		//获取当前状态ID
		public EntityStateType GetCurrentChildStateID() {
			return (EntityStateType)GetCurSubStateID();
		}
		//获取上个状态ID
		public EntityStateType GetLastChildStateID() {
			return (EntityStateType)LastSubStateID;
		}
		//获取当前状态
		public EntityState GetCurrentChildState() {
			return (EntityState)GetSubState();
		}
		//获取实体
		protected EntityBase GetEntity() {
			// The method recurses up to the root and casts the owner (m_Parent) of the root's
			// Action to EntityBase, so every state in one tree returns the same entity.
			if (GetParent() == null)
				return (EntityBase)_baseAction.m_Parent;

			return ((EntityState)GetParent()).GetEntity();
		}
		//获取动作
		protected Action GetAction() {
			if (GetParent() == null)
				return _baseAction;
			return ((EntityState)GetParent()).GetAction();
		}
		//获取父状态
		protected EntityState GetParent() {
			return (EntityState)GetParentState();
		}
		//获取子状态ID
		protected int GetSubStateID() {
			// -1 means no sub-state is active.
			if (GetSubState() == null)
				return -1;
			return GetSubState().StateID;
		}
		protected virtual bool PlayActing(string strActing, bool bIgnorSames = false) {
			// The method returns false and changes nothing when the same acting is already
			// current, unless bIgnorSames is set. For example, PlayActing("run") called twice
			// returns true and then false.
			if (!bIgnorSames) {
				if (strActing.Equals(strCurStep))
					return false;
			}
			strCurStep = strActing;

			return true;
		}

		public void SetCurSkill(bool bActive) {
			bIsInSkillState = bActive;
		}


		public bool _m_bAckFree { get { return m_bAckFree; } }
		public bool _m_bJumpAckFree { get { return m_bJumpAckFree; } }
		public bool _bIsPre_Jump { get { return m_bIsPre_Jump; } }
	}
}
