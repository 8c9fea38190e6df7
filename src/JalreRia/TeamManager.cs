using System;
using UnityEngine;
using System.Collections.Generic;
using GameData;
using GameModel;
using protocol;
using protocol.Message;

namespace JalreRia
{
	public class TeamManager : Manager
	{
		public sEntityConstructionParam _friendAssist
		{
			get{ return friendAssist; }
		}

        public eCampKind _curHeroCampFromPVP
        {
            get{ return m_curHeroCampFromPVP; }
        }

        public int _nTeamID
        {
            get{ return m_nTeamID; }
        }

        public bool IsCaptain
        {
            get { return m_bIsCaptain; }
            set { m_bIsCaptain = value; }
        }

		public bool IsForceSyncOnceFinished
		{
			get { return isForceSyncOnceFinished; }
			set
			{
				if(isForceSyncOnceFinished != value)
				{
					isForceSyncOnceFinished = value;

#if UNITY_EDITOR
					string stateText = isForceSyncOnceFinished ? "[Finished]" : "[Begin]";
					LSLog.Log(LSLogTag.EntityAI,"[TeamManager] Force Sync: " + stateText);
#endif
				}
			}
		}

		#region DIM

		private CharacterEntity m_curHero = null;
		//队长角色
		private bool m_bIsCaptain = true;
		//阵容英雄
		private CharacterEntity[] m_FightTeamMember;
		//二号阵容英雄
		private CharacterEntity[] m_SecondFightTeamMember;
		//上次英雄数据暂存
		private CharacterEntity[] m_LastTeamMember;
		//所有英雄
		private Dictionary<long, CharacterEntity> m_TeamMember;
		private Dictionary<long, CharacterEntity>.Enumerator m_itor;

        public static int   MAX_TEAM_MEM = 5;
        public static int   NORMAL_TEAM_MEM = 3;


		private GameModel.PlayerModel playData
		{
			get{ return GameModel.ModelLayer.Instance.playerModel; }
		}
		public GameModel.RunningHeroModel runningheroModel
		{
			get{ return GameModel.ModelLayer.Instance.runningHeroModel; }
		}
		public GameModel.PvmModel pvmModel
		{
			get{ return GameModel.ModelLayer.Instance.pvmModel; }
		}
		public GameModel.MatchModuleModel matchData
		{
			get{ return GameModel.ModelLayer.Instance.matchModuleModel; }
		}
		public GameModel.HeroModel heroModel
		{
			get{ return GameModel.ModelLayer.Instance.heroModel; }
		}

		private Vector3 lastPos;

		//保存已被释放的成员netID，是否可以创建
		public Dictionary<long,int> m_dictToBeCreate;		//确保同一英雄在同一次加载中只被加载一次，避免死亡换人的bug
		private Dictionary<long,PreLoadRes> m_dictNeedLoad;
		private int m_nHeroIndex =0;
		private int m_nChangeIndex =0;
		private int m_nLastIndex = 0;

		private sEntityConstructionParam friendAssist = null;

		private int m_nTeamID;

		private List<int> m_listFightTempID = null;

		private int	m_nPlayerFightPower;
        private eCampKind m_curHeroCampFromPVP = eCampKind.CAMP_HERO;

		private float m_fLastDeadSwopHeroTime;

		private bool isForceSyncOnceFinished;

		//大招怒气
		public float TeamCurRage = 0.0f;

        //主动技能能量
        public float TeamCurEnergy = 0.0f;
        public int TeamMaxEnergy = 0;
		#endregion


        #region Interface

        #region ManagerBase

        public override bool Initialized()
		{
			Messenger.AddListener(DgMsgID.FitnessSkillEnd, OnFitBodySkillEnd);
			Messenger.AddListener(DgMsgID.FitnessExAction, OnOtherHeroFitBodySkillAction);
			Messenger.AddListener(DgMsgID.InitSkillCDStart, OnSkillInitCDStart);
			Messenger.AddListener(DgMsgID.ReinitSkillCD, OnReinitSkill);		
			Messenger.AddListener(DgMsgID.SetFullTeamRage, OnFullTeamRage);
			Messenger.AddListener< long >(DgMsgID.PlayerRevive, OnRevive);
			Messenger.AddListener<bool,bool>(DgMsgID.UpdateHeroLevelOrName, OnLevelOrName);
            Messenger.AddListener<object>(DgMsgID.AddFriendAssistMem, OnAddFriendAssistMem);
            Messenger.AddListener(DgMsgID.DelFriendAssistMem, OnDelFriendAssistMem);
            Messenger.AddListener(DgMsgID.PvmEnd, OnPVMEnd);
            Messenger.AddListener<object>(DgMsgID.SomeoneDie, OnSomeoneDie);
            Messenger.AddListener<int>(DgMsgID.RequestSwopHero, OnReqSwopHero);
            Messenger.AddListener<bool>(DgMsgID.MakeRedWhite, OnMakeRedWhite);
			Messenger.AddListener<int>(DgMsgID.RequestUseItemSkill,OnRequestUseItemSkill);
            Messenger.AddListener<eCampKind, int>(DgMsgID.LocalTeamCamp, OnLocalTeamCamp);
            Messenger.AddListener(DgMsgID.RecordFightMem, OnRecordFightMem);
            Messenger.AddListener<bool, float>(DgMsgID.FollowCurHero, OnFollowCurHero);
            Messenger.AddListener(DgMsgID.MaxEnergyOfMainPlayer, OnMaxEnergyMainPlayer);
			Messenger.AddListener(DgMsgID.UpdateHeroPeakData, OnUpdateHeroPeakData);
			Messenger.AddListener<long,G2CAttackHurtNtf>(DgMsgID.AttackHurtNtf,OnNtfAttackHurt);

			m_FightTeamMember = new CharacterEntity[MAX_TEAM_MEM];
            m_SecondFightTeamMember = new CharacterEntity[MAX_TEAM_MEM];
            m_LastTeamMember = new CharacterEntity[NORMAL_TEAM_MEM];

			m_TeamMember = new Dictionary<long, CharacterEntity>();

			m_dictNeedLoad =new Dictionary<long, PreLoadRes>();
			m_dictToBeCreate = new Dictionary<long, int>();

			m_listFightTempID = new List<int>();

            TeamMaxEnergy = DataLayer.Instance.gameConfigData.m_nMaxEnergy;
			return true;
		}

		public override void Finalized()
		{	
			Messenger.RemoveListener(DgMsgID.FitnessSkillEnd, OnFitBodySkillEnd);
			Messenger.RemoveListener(DgMsgID.FitnessExAction, OnOtherHeroFitBodySkillAction);
			Messenger.RemoveListener(DgMsgID.InitSkillCDStart, OnSkillInitCDStart);
			Messenger.RemoveListener(DgMsgID.ReinitSkillCD, OnReinitSkill);		
			Messenger.RemoveListener(DgMsgID.SetFullTeamRage, OnFullTeamRage);
			Messenger.RemoveListener< long >(DgMsgID.PlayerRevive, OnRevive);
			Messenger.RemoveListener<bool,bool>(DgMsgID.UpdateHeroLevelOrName, OnLevelOrName);
            Messenger.RemoveListener<object>(DgMsgID.AddFriendAssistMem, OnAddFriendAssistMem);
            Messenger.RemoveListener(DgMsgID.DelFriendAssistMem, OnDelFriendAssistMem);
            Messenger.RemoveListener(DgMsgID.PvmEnd, OnPVMEnd);
            Messenger.RemoveListener<object>(DgMsgID.SomeoneDie, OnSomeoneDie);
            Messenger.RemoveListener<int>(DgMsgID.RequestSwopHero, OnReqSwopHero);
			Messenger.RemoveListener<int>(DgMsgID.RequestUseItemSkill,OnRequestUseItemSkill);
            Messenger.RemoveListener<eCampKind, int>(DgMsgID.LocalTeamCamp, OnLocalTeamCamp);
            Messenger.RemoveListener(DgMsgID.RecordFightMem, OnRecordFightMem);
            Messenger.RemoveListener<bool, float>(DgMsgID.FollowCurHero, OnFollowCurHero);
            Messenger.RemoveListener(DgMsgID.MaxEnergyOfMainPlayer, OnMaxEnergyMainPlayer);
            Messenger.RemoveListener<bool>(DgMsgID.MakeRedWhite, OnMakeRedWhite);
			Messenger.RemoveListener(DgMsgID.UpdateHeroPeakData, OnUpdateHeroPeakData);
			Messenger.RemoveListener<long,G2CAttackHurtNtf>(DgMsgID.AttackHurtNtf,OnNtfAttackHurt);
        }

		public void Clear()
		{
			DestoryAllHero();
			ClearTeamData();

			m_dictToBeCreate.Clear();
			m_listFightTempID.Clear();

			m_curHero = null;
            m_transfigurationEntity = null;
            m_transfigurationNewLoadEntity = null;
        }

		public override void Update()
		{
			Scene curScene = WorldManager.Instance ().GetCurScene ();
			if (curScene == null)
				return;
			
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].Update();

					if(curScene.IsSceneAllowAttack())
					{
						m_FightTeamMember[i].UpdateRecover();
					}
				}
			} 
			
			if(m_TeamMember != null)
			{
				m_itor = m_TeamMember.GetEnumerator();
				while (m_itor.MoveNext ())
				{
					if (IsFightMember(m_itor.Current.Value) == false && m_itor.Current.Value.GetEnable())
					{
		                m_itor.Current.Value.Update();
					}

				}
			}

            CheckDeadSwopHero();
		}

		public override void LateUpdate()
		{
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].LateUpdate();
				}
			}
		}


        //刷新上阵英雄的临时id的list
        private void FreshFightTempIDList()
        {
            m_listFightTempID.Clear();

            for ( int i=0; i <m_FightTeamMember.Length ; i++)
            {
                if(m_FightTeamMember[i] != null)
                {
                    m_listFightTempID.Add((int)m_FightTeamMember[i].GetAttrDouble(AttrID.TempID));
                }
            }
        }

        public int CaculateInitRage()
        {
            int initRage = 0;
            for (int i = 0; i < TeamManager.MAX_TEAM_MEM; i++)
            {
                if(m_FightTeamMember[i] != null)
                    initRage  += (int)m_FightTeamMember[i].GetAttrDouble(AttrID.InitEnergy);
            }
            return initRage;
        }

        public int CaculateInitEnergy()
        {
            int InitEnergy =0;

            for (int i = 0; i < TeamManager.MAX_TEAM_MEM; i++)
            {
                if(m_FightTeamMember[i] != null)
                    InitEnergy+= (int)m_FightTeamMember[i].GetAttrDouble(AttrID.InitEnergyPer);
            }
            return InitEnergy;
        }

		//多人擂台和pvp的队伍阵营
		private void OnLocalTeamCamp(eCampKind camp, int nTeamId)
		{
			for(int i = 0;i < MAX_TEAM_MEM;++i)
			{
				if(m_FightTeamMember[i] != null)
                    m_FightTeamMember[i].SetKindOfCamp(camp);
			}

            m_curHeroCampFromPVP = camp;
			m_nTeamID = nTeamId;
		}

        //记录当前的战力状态
        public void RecordFightPower(EntityBase entity)
        {
            m_nPlayerFightPower = (int)entity.GetAttrDouble(AttrID.FTPower);
        }

		public int GetRecordFightPower()
		{
			return m_nPlayerFightPower;
		}

        //取得当前的战力
        public int GetCurFightPower(EntityBase entity)
        {
            int sum = 0;
            if (entity != null)
            {
                sum = (int)entity.GetAttrDouble(AttrID.FTPower);
            }
            return sum;
        }

        //取得当前的战力
        public int GetCurFightPower()
        {
            int sum = 0;
            AttributeComp com = null;
            EntityBase entity = null;
            for (int i = 0; i < m_FightTeamMember.Length;++i )
            {
                entity = m_FightTeamMember[i];
                if (entity == null)
                {
                    continue;
                }
                com = entity.GetComponent<AttributeComp>();
                if (com != null)
                    sum += (int)com.GetAttrDouble(AttrID.FTPower);
            }
            return sum;
        }

        //测试外形是否能被remove掉
        public bool TestRemoveEntityAsset(EntityBase entity)
        {
            int tempId = (int)entity.GetAttrDouble(AttrID.TempID);

            foreach(int id in m_listFightTempID)
            {
                if (tempId == id)
                {
                    return false;
                }
            }

            return true;
        }


		//换人动作反转
		public void OnMirror(object obj)
		{
			bool bFaceRight = (bool)obj;
			foreach (KeyValuePair<long, CharacterEntity> item in m_TeamMember)
			{
				item.Value.SetMirror(bFaceRight);
			}

			SetDoEventReturnFlag(false);
		}

		public void SetShader()
		{
		}

		public void AddToCreateDict(long nNetID, int nTempID)
		{
			if (m_dictToBeCreate.ContainsKey(nNetID)) return;
			m_dictToBeCreate.Add(nNetID, nTempID);
		}

		public CharacterEntity GetCurHero()
		{
			return m_curHero;
		}

		//设置当前英雄
        public void SetCurHero(EntityBase entity)
		{
            m_curHero.IsCurPlayerUse = false;
            m_curHero._FightType = FightType.Fit;
			
            m_curHero = (CharacterEntity)entity;
            m_curHero.IsCurPlayerUse = true;
            m_curHero._FightType = FightType.Hero;
		}

		public long GetCurHeroNetID()
		{
			if (m_curHero != null) return m_curHero.NetID;
			return 0;
		}

		public void HideAllTeamMember()
		{
			foreach (KeyValuePair<long, CharacterEntity> item in m_TeamMember)
			{
				item.Value.SetEnable(false);
				item.Value.SetRender(false);
	 		 }
		}

		//空中转场，交换阵容，有位置为空的情况
		public void ExChangeTeamMember(Dictionary<int, long> list)
		{
			long netId = list[0];
			CharacterEntity tmp = GetHeroByNetID(netId);
			if (tmp == null) return;
			m_FightTeamMember[0] = tmp;

			if (list.Count >= 2)
			{
				netId = list[1];
				m_FightTeamMember[1] = GetHeroByNetID(netId);
			}
			if (list.Count == 3)
			{
				netId = list[2];
				m_FightTeamMember[2] = GetHeroByNetID(netId);
			}

			ChangMainHero();
			RefreshMemberAttribute();
		}

        public void ExchangeTeamMember(int nCurIndex, CharacterEntity curEntity, CharacterEntity changeEntity)
        {
            int nChangeIndex = GetFightMemberIndex(changeEntity);

            if (nChangeIndex != -1)
            {
                if (curEntity == null)
                {
                    m_FightTeamMember[nCurIndex] = changeEntity;
                    m_FightTeamMember[nChangeIndex] = null;
                }
                else
                {
                    m_FightTeamMember[nCurIndex] = changeEntity;
                    m_FightTeamMember[nChangeIndex] = curEntity;
                }
            }
            else
            {
                m_FightTeamMember[nCurIndex] = changeEntity;
            }
            ChangMainHero();
            RefreshMemberAttribute();

            FreshFightTempIDList();
        }

        public bool HasMember(int curIndex)
        {
            if (m_FightTeamMember[curIndex] != null)
            {
                return true;
            }

            return false;
        }

		//pvm战斗内阵容上的英雄等级
        public int GetFightMemberLvByMatrixPos(int curIndex)
        {
            CharacterEntity entity = m_FightTeamMember[curIndex];

            if (entity == null)
                return 0;

            return (int)entity.GetAttrDouble(AttrID.Lv);
        }

        public CharacterEntity GetMemberByMatrixPos(int curIndex, MatrixType matrixType)
        {
            if (curIndex == -1)
                curIndex = 0;

            if(matrixType == MatrixType.MT_Main)
                return m_FightTeamMember[curIndex];
            else
                return m_SecondFightTeamMember[curIndex];
        }

		public bool GetMember(long nNetID)
		{
			if (m_TeamMember.ContainsKey(nNetID)) return true;
			return false;
		}


        public bool IsMember(EntityBase entity)
        {
            if (m_TeamMember.ContainsValue(entity as CharacterEntity)) return true;
            return false;
        }

		//在阵容中
        public bool IsFightMember(EntityBase entity, MatrixType matrixType = MatrixType.MT_Main)
		{
            if (matrixType == MatrixType.MT_Main)
            {
                //已上阵英雄
                for (int i = 0; i < m_FightTeamMember.Length; i++)
                {
                    if (m_FightTeamMember[i] != null && m_FightTeamMember[i].Equals(entity))
                    {
                        return true;
                    }
                }
            }
            else
            {
                //已上阵英雄
                for (int i = 0; i < m_SecondFightTeamMember.Length; i++)
                {
                    if (m_SecondFightTeamMember[i] != null && m_SecondFightTeamMember[i].Equals(entity))
                    {
                        return true;
                    }
                }
            }
			
			return false;
		}

		public void AddNewHeroToList()
		{
			HeroModel mdlHero = ModelLayer.Instance.heroModel;
			PlayerModel mdlPlayer = ModelLayer.Instance.playerModel;

            //拿到创建列表
            m_dictToBeCreate.Clear();
			mdlHero.GetCreateDict(ref m_dictToBeCreate);

			//所有英雄都加入出战兵团
            foreach (KeyValuePair<long, int> key in m_dictToBeCreate)
			{
				if(GetMember(key.Key))
				{
					continue;
				}
				ObjInfo info = new ObjInfo();
				info.nNetID = key.Key;
				info.nTemplateID = key.Value;

				info.nPlayerGuid 	= mdlPlayer.GetPlayerAttrInt64(PlayerAttrID.guid);
				info.strPlayerName 	= mdlPlayer.GetPlayerAttrString(PlayerAttrID.name);
				info.nLevel 		= mdlPlayer.GetPlayerAttrInt(PlayerAttrID.lvl);
				info.nDesignationID = mdlPlayer.GetPlayerAttrInt(PlayerAttrID.designationid);
				AddHeroToScene(info);
			}

            RefreshMemberAttribute();

            FreshFightTempIDList();
		}

		/// <summary>
		/// 删除在剧情副本中玩家获得的英雄伙伴
		/// </summary>
		public void DelStodyCopyCurHero()
		{
			if (m_curHero != null && m_curHero.NetID == GlobleDefine.StoryHeroGuid)
			{
				if(!WorldManager.Instance().IsInNewbie())
				{
					m_curHero = null;
				}
			}
		}

        public void CreatePlayer(eSceneType type, bool deadNeedRevival = true)
        {
			DelStodyCopyCurHero();

			if (m_curHero != null )
			{
                if (deadNeedRevival && m_curHero.HasDead())
                {
					m_curHero.Revival();
					m_curHero.SetGod(false);
				}
				if (type == eSceneType.LOBBY_SCENE)
				{
					AddNewHeroToList();
				}
				else
				{
					LoadHeroBattleRes(type);
				}
			}
			else
			{
				AddNewHeroToList();
				if(m_curHero == null)LSLog.Log(LSLogTag.Null,"没有出战英雄啊！！！！");
            }
		}

		public bool AddTeamMember(EntityBase entity)
		{
            if (entity == null)
                return false;

            if (!m_TeamMember.ContainsKey(entity.NetID))
			{
				m_TeamMember.Add(entity.NetID, entity as CharacterEntity);
                Debug.LogError("m_TeamMember.count =  " + m_TeamMember.Count);
				return true;
			}
			else
			{
				LSLog.LogError("重复的英雄NetID："+ entity.NetID);
			}

			return false;
		}

		public void AddHeroToScene(ObjInfo info)
		{
			sEntityConstructionParam param = sEntityConstructionParam.Clear;
			param.nTempID = info.nTemplateID;
			param.nObjID = info.nObjID;
			param.bornParam = info.bornParam;
			param.jumpPointParam = info.jumpPointParam;
			param.nPlayerGuid = info.nPlayerGuid;
			param.strPlayerName = info.strPlayerName;
			param.nLevel = info.nLevel;
			param.nNetID = info.nNetID;
            param.nDesignationID = info.nDesignationID;

			PreLoadRes res = WorldManager.Instance().GetCurEntityMgr().GetFactory().ConstructEntity(ref param);

			if (res != null)
			{
				res.mEntity.NetID = info.nNetID;
				AddHeroToDict(m_nHeroIndex++, res, res.mEntity, res.mEntity.NetID);
			}
			
		}

		public void AddTeamMember()
		{
			AddNewHeroToList();
		}

		//删除多余的伙伴
		public void DestoryUnFightMem()
		{
			m_dictNeedLoad.Clear();
			List<CharacterEntity> tempList = GetUnFightTeamMemberIncludeAssistMem();
			int nCount = tempList.Count;
			for (int i = 0; i < nCount; i++)
			{
				if (m_TeamMember.ContainsKey(tempList[i].NetID))
				{
					m_TeamMember.Remove(tempList[i].NetID);
				}
				tempList[i].Destroy();
				tempList[i] = null;
			}
			tempList.Clear();
		}

		//删除所有的伙伴
		private void DestoryAllHero()
		{
			foreach (KeyValuePair<long, CharacterEntity> item in m_TeamMember)
			{
				item.Value.Destroy();
			}
			m_TeamMember.Clear();
		}

       //获取不在战斗编队中的阵容成员，包括阵容外的助阵
		public List<CharacterEntity> GetUnFightTeamMemberIncludeAssistMem(long netId = 0)
 		{
			List<CharacterEntity> temeList = new List<CharacterEntity>();
			foreach (KeyValuePair<long, CharacterEntity> item in m_TeamMember)
			{
				if(netId == 0 && IsFightMember(item.Value))
				{
					continue;
				}

				if(netId != 0 && item.Value.NetID == netId)
				{
					continue;
				}

				temeList.Add(item.Value);
			}
			return temeList;
		}

		public int GetTeamMemCount()
		{
			return m_TeamMember.Count;
		}

		//获取在阵型中的英雄数量
		public int GetFightTeamMemCount()
		{
			int nCount = 0;
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null) nCount ++;
			}
			return nCount;
		}

		public bool IsFightMemberByIndex(int nIndex)
		{
			if (nIndex >= MAX_TEAM_MEM || nIndex < 0) return false;
			if (m_FightTeamMember[nIndex] == null) return false;

			return true;
		}

		public int GetFightMemberIndex(EntityBase entity)
		{
			//已上阵英雄
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null && m_FightTeamMember[i].Equals(entity))
				{
					return i;
				}
			}
			return GlobleDefine.Invaild;
		}

		public EntityBase GetFightMemberByNetID(long nNetID)
		{
			//已上阵英雄
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null && m_FightTeamMember[i].NetID == nNetID)
				{
					return m_FightTeamMember[i];
				}
			}
			return null;
		}

		public EntityBase GetFightMemberByIndex(int nIndex)
		{
			if (nIndex >= MAX_TEAM_MEM)
				nIndex = 0;

			if (nIndex < 0)
				nIndex = MAX_TEAM_MEM-1;
			
			//已上阵英雄
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if(m_FightTeamMember[i] != null && i == nIndex)
				{
					return m_FightTeamMember[i];
				}
				
			}
			
			return null;
		}

		/// <summary>
		/// 剔除阵容内非主角的英雄,用于进入PVP副本的预处理
		/// </summary>
		public void QuitUnFightMemberWithoutMainMem()
		{
			for (int i = 1; i < m_FightTeamMember.Length; ++i)
			{
				if(m_FightTeamMember[i] != null)
					m_FightTeamMember[i] = null;
			}
		}

		
		public void StageCreateFinished()
		{
			if (m_curHero != null)
			{
				if (m_curHero.IsAlive())
				{
					m_curHero.SetEnable(true);
					m_curHero.SetRender(true);
				}

			    CameraManager.Instance.SetCameraTarget(m_curHero.objMain);
				CameraManager.Instance.SetCameraSmoothStep();
			}
		}

		private void SetMainHeroToUse(EntityBase entity)
		{
			for (int i=0; i < MAX_TEAM_MEM; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].IsCurPlayerUse = false;
				}
			}
			entity.IsCurPlayerUse = true;
		}

		private void AddHeroToDict(int nIndex, PreLoadRes res, EntityBase entity, long nNetID)
		{
			//挂消息管道
			PlugInMsgPipe(entity);

			HeroModel mdlHero = ModelLayer.Instance.heroModel;
			int nPos = mdlHero.GetAttrValueInt(nNetID, AttrID.MatrixPos);
			if (nPos == (int)MatrixPosDef.MTPos_1 && mdlHero.GetBuddyGuidByMatrixPos(MatrixType.MT_Main, (int)MatrixPosDef.MTPos_1) == nNetID)
			{
				//加入预加载列表里面
				WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreloadEntity(res);

				m_curHero =(CharacterEntity)entity;
				m_FightTeamMember[(int)MatrixPosDef.MTPos_1] = (CharacterEntity)entity;

				SetMainHeroToUse(m_curHero);
			}
			else if (nPos == (int)MatrixPosDef.MTPos_2 && mdlHero.GetBuddyGuidByMatrixPos(MatrixType.MT_Main, (int)MatrixPosDef.MTPos_2) == nNetID)
			{
				//加入预加载列表里面
				WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreloadEntity(res);
				
				m_FightTeamMember[(int)MatrixPosDef.MTPos_2] = (CharacterEntity)entity;
			}
			else if (nPos == (int)MatrixPosDef.MTPos_3 && mdlHero.GetBuddyGuidByMatrixPos(MatrixType.MT_Main, (int)MatrixPosDef.MTPos_3) == nNetID)
			{
				//加入预加载列表里面
				WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreloadEntity(res);

				m_FightTeamMember[(int)MatrixPosDef.MTPos_3] = (CharacterEntity)entity;
			}
			else
			{
				//加入该列表，此列表单位被等待创建完毕后，会手动加入地编中
				m_dictNeedLoad.Add(entity.NetID, res);
			}

			m_TeamMember.Add(nNetID, (CharacterEntity)entity);
		}

		public void ClearTeamData()
		{
			for (int i=0; i < MAX_TEAM_MEM; i++)
			{
				m_FightTeamMember[i] = null;
                m_SecondFightTeamMember[i] = null;
            }
            for (int i = 0; i < NORMAL_TEAM_MEM; i++)
            {
                m_LastTeamMember[i]= null;
            }
			m_dictNeedLoad.Clear();
			m_TeamMember.Clear();
		}

		public PreLoadRes GetNeedLoadRes(long netId)
		{
			PreLoadRes res = null;
			if(m_dictNeedLoad.TryGetValue(netId, out res))
			{
				m_dictNeedLoad.Remove(netId);
			}			
			return res;
		}

		/// <summary>
		/// 恢复主角
		/// </summary>
		public void ResumeMainHero()
		{
			if (m_FightTeamMember[0] == null) return;
			if (m_curHero == m_FightTeamMember[0]) return;

			Vector3 vecPos = m_curHero.GetPos();
			bool bFaceRight = m_curHero.FaceRight();

			m_curHero = m_FightTeamMember[0];
			m_curHero.SetFaceRight(bFaceRight);
		
			SetMainHeroToUse(m_curHero);

			RefreshMemberAttribute();
		}

		/// <summary>
		/// 换主角
		/// </summary>
		public void ChangMainHero()
		{
			if (m_curHero == null || m_curHero.transMain == null) return;
			if (m_curHero == m_FightTeamMember[0]) return;

			Vector3 vecPos = m_curHero.GetPos();
			
			m_curHero.SetRender(false);
			m_curHero.SetEnable(false);

			m_curHero = m_FightTeamMember[0];

            if (m_curHero == null)
                return;
            
            m_curHero.SetPos(vecPos);

			if (!WorldManager.Instance().IsInLobby())
				CameraManager.Instance.SetCameraTarget(m_curHero.objMain);

			SetMainHeroToUse(m_curHero);

			RefreshMemberAttribute();
		}

		private void SetSwopModeHeroAttr(bool bPlayAction = true)
		{
			m_curHero.SetNameRender(false);	    //开始换人 屏蔽当前主控名字
			bool curAI = m_curHero.GetEnableAI();
			
			Vector3 vBornPos = m_curHero.GetPos();
			vBornPos.y = 0;
			bool bFaceRight = m_curHero.FaceRight();
			m_curHero.SetEnableAI(false);
			ActionComp actionCom = m_curHero.action as ActionComp;
			
			m_curHero.SetRendererMaterialLineAdjustColor(Color.black);
			m_curHero.SetRendererMaterialOutline(0);
			
			m_curHero = m_FightTeamMember[m_nChangeIndex];
			
			m_FightTeamMember[m_nChangeIndex] = m_FightTeamMember[0];
			m_FightTeamMember[0] = m_curHero;
			
			if (m_curHero == null)
				return;
			
			m_curHero.ProcessMsg<EntityBase>((uint)MSG_CORE.CHANGE_MODEL, m_FightTeamMember[m_nChangeIndex]);						
			vBornPos = WorldManager.Instance().pickManager.FormatWalkBoundVec(vBornPos);
			
			m_curHero.SetPos(vBornPos);
			m_curHero.SetFaceRight(bFaceRight);
			m_curHero.SetRender(true);
			m_curHero.SetEnable(true);
			
			WorldManager.Instance().GetCurEntityMgr().UpdateMonsterAIHeroTarget();
			
			CameraManager.Instance.SetCameraTarget(m_curHero.objMain);

			SetMainHeroToUse(m_curHero);
			
			RefreshMemberAttribute();
            
			if (pvmModel.m_nChallengeType == (int)CombatType.DynamicBoss)
			{
				if (m_curHero != null) m_curHero.TeamCurEnergy = -TeamMaxEnergy;
			}
			
			m_curHero.SetNameRender(true);
			m_curHero.SetEnableAI(curAI);
			
			if (bPlayAction == true)
			{
				m_curHero.GetComponent<Action>().PlayAudio(m_curHero.GetAttrStr(AttrID.hdwSndTxt), true);
                
				Vector3 pos = m_curHero.GetPos();
				m_curHero.GetComponent<Action>().PlayEffect(m_curHero.GetSwopEffectId(), pos, false);
			}
			
			SetHeroHudName();
		}

        //开始换人
        private void BeginSwopHero(bool bIsNeedUpdateUI, bool bPlayAction = true)
        {
			//没放技能不用换人，然而这个字段会清零，尝试改为消耗1点，而不是一管子。
			m_curHero.TeamCurEnergy = DataLayer.Instance.gameConfigData.m_nSwopCostEnergy;

            //开始换人，消息的发送，通知正在换人中
            m_curHero.ProcessMsg((uint)MSG_CORE.START_CHANGE_MODEL, MsgDispatchDir.toChildren, null, 0);
            m_curHero.ProcessMsg((uint)MSG_CORE.RETURN_IDLE, MsgDispatchDir.toChildren, null, 0);
            m_curHero.TrySwopHero();

            SetSwopModeHeroAttr(bPlayAction);
				
			//通知UI换了英雄
			Messenger.Broadcast<bool, object>(DgMsgID.PlayerChange, bIsNeedUpdateUI, m_curHero);

			//通知副本即将切换英雄
			WorldManager.Instance().GetCurCopy().ProcessMsg((uint)MSG_CORE.ACTIVE_CHANGEENITY, MsgDispatchDir.toChildren, null, 0);
			
            m_curHero.ProcessMsg<BattleLogic.eBuffTriggerType>((uint)MSG_CORE.TirggerBuffPassiveSkill, BattleLogic.eBuffTriggerType.bTTActiveCutEntity, MsgDispatchDir.toChildren, null, 0);
        }

        //换人状态下，播放换人特效
        public void ChangeHeroBegin()
        {
			//开始切换角色，播放位移技能和换上来的英雄音效
            Vector3 pos = m_curHero.GetPos();

            m_curHero.GetComponent<Action>().PlayEffect(m_curHero.GetAttrStr(AttrID.hdwSwopHeroEffect), pos, false);
        }

        //健身技能完成
        public void OnFitBodySkillEnd()
        {
            for (int i = 1; i < m_FightTeamMember.Length; i++)
            {
                if(m_FightTeamMember[i] != null)
                    m_FightTeamMember[i].stateMain.ProcessMsg((uint)MSG_CORE.FITNESSEND, MsgDispatchDir.toChildren);
            }
        }

        //健身技能放完
        public void OnOtherHeroFitBodySkillAction()
        {
            for (int i = 1; i < m_FightTeamMember.Length; i++)
            {
                if(m_FightTeamMember[i] != null)
                    m_FightTeamMember[i].stateMain.ProcessMsg((uint)MSG_CORE.FITNESS_SKILL_ACTIONOVER, MsgDispatchDir.toChildren);
            }
        }

        //英雄技能释放后重置技能CD
        public void OnSkillInitCDStart()
        {
            for (int i = 0; i < m_FightTeamMember.Length; i++)
            {
                if (m_FightTeamMember[i] != null)
                {
                }
            }
        }

        //重置CD
        public void OnReinitSkill()
        {
            for (int i = 0; i < m_FightTeamMember.Length; )
            {
                i++;
            }
        }

        //英雄复活
        void OnRevive(long playerGuid)
        {

        }

        //设置当前队伍大招ready
        void OnFullTeamRage()
        {
            if (m_curHero != null) m_curHero.TeamCurRage = DataLayer.Instance.gameConfigData.m_nMaxRage;
        }

        //英雄等级提升
        void OnLevelOrName(bool bLevelUp, bool bNameChange)
        {
            try
            {
                if (bLevelUp && m_curHero != null)
                {
                    LVector3 effectPos = m_curHero.objMain.gameObject.transform.position.ToLVector3();
                    AbstractVisual.EffectManager.Instance().ActiveEffect("EFF_renwu_shengji", null, ref effectPos, false, true);
                }

                PlayerModel player = ModelLayer.Instance.playerModel;
                if (player != null && m_curHero != null)
                {
                    string strHudName= string.Format(PromptData.GetPrompt("LV"), player.GetPlayerAttrInt(PlayerAttrID.lvl)) + " " + player.GetPlayerAttrString(PlayerAttrID.name);

                    m_curHero.ProcessMsg((uint)MSG_CORE.SETHUDNAME, strHudName);
                }
            }
            catch (Exception)
            {
                
            }
        }

        //记录阵容英雄
        public void OnRecordFightMem()
        {
            for (int i = 0; i < NORMAL_TEAM_MEM; i++)
            {
                m_LastTeamMember[i] = m_FightTeamMember[i];
            }
        }

        //没重新生成一个英雄的时候，要调用一次update区更新下相机
        public void OnFollowCurHero(bool bSmoothStep = false, float fSpeed = 0)
        {
            if (m_curHero != null)
            {
				CameraManager.Instance.SetCameraTarget(m_curHero.objMain, fSpeed);
                if (bSmoothStep)
                    CameraManager.Instance.SetCameraSmoothStep();
            }
        }

        //泛型的变白
        void OnMakeRedWhite(bool bMakeRedWhite)
        {
            if (m_curHero != null)
            {
                m_curHero.MakeRedWhite(bMakeRedWhite);
            }
        }

		private void OnUpdateHeroPeakData()
		{
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.UPDATE_PEAK_DATA, MsgDispatchDir.toChildren, null, 0);
				}
			}
		}

		void OnKofUpdateWaitHero()
		{

		}

        //主角主动技能能量的上限变更
        public void OnMaxEnergyMainPlayer()
        {
            float fFixedValue = 0;
            float fPerFixedValue = 0;

			for (int i = 0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
                    fFixedValue += (float)m_FightTeamMember[i].GetAttrDouble(AttrID.EnergyUse);
                    fPerFixedValue += (float)m_FightTeamMember[i].GetAttrDouble(AttrID.EnergyUsePer);
				}
			}

            int nMaxValue = DataLayer.Instance.gameConfigData.m_nMaxEnergy;
            if (fFixedValue > 0)
            {
                nMaxValue += (int)fFixedValue;
            }

            if (fPerFixedValue  > 0)
            {
                nMaxValue += (int)(nMaxValue * fPerFixedValue);
            }

            TeamMaxEnergy = nMaxValue;

            GetCurHero().TeamCurEnergy = DataLayer.Instance.gameConfigData.m_nMaxEnergy - TeamMaxEnergy;
        }

        //恢复阵容英雄
        public void OnResumeFightMem()
        {
            for (int i = 0; i < NORMAL_TEAM_MEM; i++)
            {
                m_FightTeamMember[i] = m_LastTeamMember[i];
            }
            for (int i = NORMAL_TEAM_MEM; i < MAX_TEAM_MEM; i++)
            {
                m_FightTeamMember[i] = null;
            }
            for (int i = 0; i < NORMAL_TEAM_MEM; i++)
            {
                m_LastTeamMember[i] = null;
            }

            DestoryUnFightMem();
            ResumeMainHero();
        }

        //开始换人
        public void OnSwopBeginIndex(object obj)
        {
            if ((int)obj >= MAX_TEAM_MEM || (int)obj < 0) return;

            m_nLastIndex = m_nChangeIndex;
            m_nChangeIndex = (int)obj;

            ChangeHeroBegin();
        }

        //请求切换英雄
        public bool RequestSwopHero()
        {
			if (m_curHero == null) return false;
			if(m_curHero.IsbeAttatck())return false;
			
            List<EntityBase> tempHero = new List<EntityBase>();
            EntityBase entity = null;

            //某个技能要指定某阵营随机释放
            for (int i = 0; i < m_FightTeamMember.Length; i++)
            {
                if (m_FightTeamMember[i] == null || m_FightTeamMember[i].IsSwopInCD() || m_FightTeamMember[i].IsPlayer()) continue;

                tempHero.Add(m_FightTeamMember[i]);
            }
            
            entity = null;
            if (tempHero.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, tempHero.Count);
                //未浏览完
                if (index < tempHero.Count) entity = tempHero[index];
            }

            return RequestSwopHero(entity, true);
        }

        private void OnDeadSwopHero(EntityBase entity)
        {
            // With no living hero left to swap in, the black screen ends the copy (as a failed delayed swap does).
            if (entity != null && entity.IsCurPlayerUse && !DoDeadSwopHero())
            {
                LSLog.Log("TeamManager: hero " + entity.TemplateID + " dead and no hero left to swap in, the copy is lost");
                WorldManager.Instance().GetLayer<StageLayer>().ProcessMsg((uint)MSG_CORE.BLACK_SCREEN_END, MsgDispatchDir.toChildren);
            }
        }

		public bool DoDeadSwopHero()
		{
			Copy copy = WorldManager.Instance().GetCurCopy();
			if(copy == null)
				return false;
			
			Scene curSce = copy.GetCurScene();
			if (curSce == null) return false;
			if (!curSce.IsSceneAllowSwop() && pvmModel.m_nChallengeType != (int)CombatType.DynamicBoss) return false;

			for (int i = 0; i < m_FightTeamMember.Length; ++i)
			{
				EntityBase entity = m_FightTeamMember[i];
				if (entity != null && entity.IsAlive())
				{
					LSLog.Log("TeamManager: hero " + m_curHero.TemplateID + " dead, hero " + entity.TemplateID + " comes in after " + DataLayer.Instance.gameConfigData.m_fDeadSwopHeroDelayTime + " s");
					//延迟后换人
					m_fLastDeadSwopHeroTime = DataLayer.Instance.gameConfigData.m_fDeadSwopHeroDelayTime;
					return true;
				}				
			}
			return false;
		}
        public bool TryDeadSwopHero()
        {
            for (int i = 0; i < m_FightTeamMember.Length; ++i)
            {
                EntityBase entity = m_FightTeamMember[i];
                if (entity != null && entity.IsAlive())
                {
					 m_nChangeIndex = GetFightMemberIndex(entity);
					 if (m_nChangeIndex == GlobleDefine.Invaild) return false;

					DeadSwopHero();	

					//发送换人消息
					NtfSwopHero(entity, 2);

					return true;
				}
			 }
			 return false;
		}


		private void DeadSwopHero()
		{
            SetSwopModeHeroAttr();
			m_curHero.ProcessMsg((uint)MSG_CORE.AfterChageMosel, MsgDispatchDir.toChildren);
			Messenger.Broadcast<bool, object>(DgMsgID.DeadPlayerChange, false, m_curHero);
		}
		
		//请求切换英雄
        public bool RequestSwopHero(EntityBase entity, bool bIsNeedUpdateUI = false)
        {
			Copy copy = WorldManager.Instance().GetCurCopy();
			if(copy == null)
				return false;
			
			Scene curSce = copy.GetCurScene();
			if (curSce == null) return false;

			//剧情战斗中不允许切换英雄
			if (WorldManager.Instance().GetLayer<StageLayer>()._bIsInEnemyBreak)
				return false;

			//战斗结束不可以切换英雄
			if (curSce.IsPvmOver())
				return false;

            if (!curSce.IsSceneAllowSwop())
                return false;

			//没放技能不用换人，然而这个字段会清零，尝试改为消耗1点，而不是一管子。
            if (TeamCurEnergy < DataLayer.Instance.gameConfigData.m_nSwopCostEnergy)
                return false;

            if (entity == null || m_curHero == null) return false;
            if (entity.IsSwopInCD()) return false;

			if(m_curHero.IsbeAttatck())return false;

            // 不可换人判断
            if (m_curHero.IsInSkillState() && !m_curHero.GetCurrentChildState()._m_bAckFree)
                return false;

                        if(!m_curHero.IsAlive()) return false;
			if(!entity.IsAlive()) return false;
			if(entity.GetSwopHeroFlag()) return false;

			//判断是否是队伍里的成员
			m_nChangeIndex = GetFightMemberIndex(entity);
			if (m_nChangeIndex == GlobleDefine.Invaild) return false;

			BeginSwopHero(bIsNeedUpdateUI);

			//发送换人消息
			NtfSwopHero(entity, 1);

            return true;
        }

		/// <summary>
		/// 检查转身实体
		/// </summary>
		public EntityBase CheckTransEntity(int templateID)
		{
			Dictionary<long, CharacterEntity>.Enumerator itor = m_TeamMember.GetEnumerator();
			while(itor.MoveNext())
			{
				if(itor.Current.Value != null && templateID == itor.Current.Value.TemplateID)
				{
					return itor.Current.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// 获取英雄
		/// </summary>
		public EntityBase GetEntityBaseByTempID(int templateID)
		{
			Dictionary<long, CharacterEntity>.Enumerator itor = m_TeamMember.GetEnumerator();
			while(itor.MoveNext())
			{
				if(itor.Current.Value != null && templateID == itor.Current.Value.TemplateID)
				{
					itor.Dispose();
					return itor.Current.Value;
				}
			}
			itor.Dispose();
			return null;
		}

		public EntityBase						m_transfigurationEntity;
		//记录当前正在被使用的转身实体 做换回操作 
		private EntityBase 						m_transfigurationNewLoadEntity;

		/// <summary>
		/// 转身
		/// </summary>
		public void TransfigureHero(EntityBase entity, bool bTrans, bool bPlayAction)
		{
			if (entity == null) return;
			m_nChangeIndex = 0;
			m_transfigurationEntity = GetCurHero();
			m_FightTeamMember[0] = (CharacterEntity)entity;
			m_transfigurationNewLoadEntity = (CharacterEntity)entity;

            if (bPlayAction == false)
            {
                m_curHero.GetComponent<Action>().PlayAudio(TransfigurationManager.Instance().audioTranStr, true);

                Vector3 pos = m_curHero.GetPos();
                m_curHero.GetComponent<Action>().PlayEffect(TransfigurationManager.Instance().effTransStr, pos);
            }

			BeginSwopHero(true, bPlayAction);
			m_curHero.TeamCurEnergy = -TeamMaxEnergy;		
		}
		public void DestoryTransHero()
		{
			if (m_transfigurationNewLoadEntity != null)
			{
				m_transfigurationNewLoadEntity.Destroy();
				m_transfigurationNewLoadEntity.ClearData();
				m_transfigurationNewLoadEntity = null;
			}
		}

		//发送换人消息
		// The hero that went out (now in the changed slot) starts its swap cooldown.
		private void NtfSwopHero(EntityBase entity, int type)
		{
			EntityBase outHero = m_FightTeamMember[m_nChangeIndex];
			if (outHero != null && outHero != entity)
				outHero.ProcessMsg<bool>((int)DgMsgID.SwitchInSwopCD, true);
		}

        public void OnKeyDown(InputKeyDefine input)
        {
			if(m_curHero != null)
			{
				m_curHero.OnKeyDown(input);
            }
        }

        public void DirectInput(Vector3 dir, bool bIsRun, CheckCanMoveInTown check = null)
        {
            if (WorldManager.Instance().IsInLobby()) return;

			if(m_curHero != null)
			{
                if (check != null && !check())
                {
                    return;
                }
            	m_curHero.DirectInput(dir,bIsRun);
			}
        }

        public void SetHeroPos(Vector3 vecPos)
        {
            if (m_curHero != null)
            {
                m_curHero.SetPos(vecPos);
            }
        }

        public void SetLastPos()
        {
            if (m_curHero != null)
            {
                m_curHero.SetPos(lastPos);
            }
        }

        public void CheckCurPos()
        {
            if (m_curHero != null)
            {
                lastPos = m_curHero.GetPos();
            }
        }

        public void SetHeroLife(int curLife)
        {
            if (m_curHero != null)
            {
                m_curHero.SetCurHp(curLife, false);
            }
        }

        public void SetFaceRight(bool bFaceRight)
        {
            if (m_curHero != null)
            {
                m_curHero.SetFaceRight(bFaceRight);
            }
        }

        public void SetHeroHudName()
        {
			if(m_curHero != null)
			{
            	OnLevelOrName(false, true);
			}
        }

        public CharacterEntity GetHeroByNetID(long nNetID)
        {
            if (m_TeamMember.ContainsKey(nNetID))
            {
                return m_TeamMember[nNetID];
            }
            else
            {
                return null;
            }
        }

        public CharacterEntity GetHeroByTemplateID(int nTplID)
        {
            Dictionary<long, CharacterEntity>.Enumerator itor = m_TeamMember.GetEnumerator();
            while(itor.MoveNext())
            {
                if(itor.Current.Value.TemplateID == nTplID)
                {
                    return itor.Current.Value;
                }
            }
            return null;
        }

        //刷新2个属性：阵容同阵营标记、阵容内英雄的定位特效
        public void RefreshEntityAttribute()
        {
			for (int i=0; i < m_FightTeamMember.Length; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.UPDATE_ENTITY_CAMP, MsgDispatchDir.toChildren, null, 0);	
				}
			}
		}

		//刷新阵容成员的状态标志
		public void RefreshMemberAttribute()
		{
			foreach (KeyValuePair<long, CharacterEntity> item in m_TeamMember)
			{
				item.Value._FightType = FightType.Fit;
			}

            int nIndex = 0;
            while (nIndex < MAX_TEAM_MEM)
            {
                if (m_FightTeamMember[nIndex] != null)
				{
					if (nIndex == 0)
					{
                        m_FightTeamMember[nIndex]._FightType = FightType.Hero;
					}
					else
                        m_FightTeamMember[nIndex]._FightType = FightType.Assist;					
				}
                nIndex++;
			}

			Messenger.Broadcast(DgMsgID.HudNameShow);
			RefreshEntityAttribute();
			Messenger.Broadcast(DgMsgID.UpdateTitleHp);
		}

        /// <summary>
		/// Gets the recruit list.
		/// </summary>
		/// <returns>The recruit list.</returns>
		public List<HeroTplData> GetRecruitList()
		{
			List<HeroTplData> vec = new List<HeroTplData>();

			EntityTempData tempData = DataLayer.Instance.entityTempData;
			Dictionary<int, HeroTplData> heroList = tempData.GetHeroList();
			Dictionary<int, BuddyJH> jhList = tempData.GetBuddyJhList();

			foreach (KeyValuePair<int, HeroTplData> item in heroList)
			{
				if (ModelLayer.Instance.heroModel.IsMyMember(item.Value.nTemplateID) == false && 
				    jhList.ContainsKey(item.Value.nTemplateID))
				{
					vec.Add(item.Value);
				}
			}
			return vec;
		}

		/// <summary>
		/// Gets the load hero battle type.
		/// </summary>
		/// <returns>The load hero battle type.</returns>
		public LoadHeroBattleType GetLoadHeroBattleType()
		{
			//若为竞技场或三国战将，加载除主角外的其他伙伴
			if(WorldManager.Instance().IsInActive())
			{
				if(matchData.m_curSubMatchType == MatchSubType.GreedCopys)
					return LoadHeroBattleType.Load_None;
				if (matchData.m_curSubMatchType == MatchSubType.Sanguo || 
				    matchData.m_curSubMatchType == MatchSubType.SanguoSerach ||
				    matchData.m_curSubMatchType == MatchSubType.SanguoRobot ||
				    matchData.m_curSubMatchType == MatchSubType.MultiPlayerArenaPod)
					return LoadHeroBattleType.Load_All;
			}
			//决策任何副本下需要加载，阵容内所有英雄资源，以防出现缺失英雄
			return LoadHeroBattleType.Load_All;
		}

		/// <summary>
		/// 预加载英雄资源
		/// </summary>
		/// <param name="load"></param>
		/// <param name="type"></param>
		public void PreLoadHeroBattleRes(IPreLoad load, eSceneType type)
		{
            LoadHeroBattleType loadType = GetLoadHeroBattleType();
            switch(loadType)
            {
                case LoadHeroBattleType.Load_None:
                    {
                        
                    }
                    break;
                case LoadHeroBattleType.Load_Main:
                    {
                        QuitUnFightMemberWithoutMainMem();
                        if (m_FightTeamMember[0] != null) m_FightTeamMember[0].ProcessMsg((uint)MSG_CORE.PreLoad, load, type);
                    }
                    break;
                case LoadHeroBattleType.Load_All:
                    {
                        PreLoadFightHeroBattleRes(load, type);
                    }
                    break;
                default:
                    {
                        PreLoadFightHeroBattleRes(load, type);
                    }
                    break;
            }
		}

        /// <summary>
        /// 预加载参加战斗的英雄资源文件
        /// </summary>
        private void PreLoadFightHeroBattleRes(IPreLoad load, eSceneType type)
        {
            //加载进入战斗的资源
            for (int i = 0; i < MAX_TEAM_MEM; i++)
            {
                if (m_FightTeamMember[i] != null)
                {
                    m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.PreLoad, load, type);
                    PreLoadRes needLoadRes = GetNeedLoadRes(m_FightTeamMember[i].NetID);
                    if (needLoadRes != null)
                        WorldManager.Instance().GetLayer<StageLayer>().GetCurCopy().AddPreLoadHero(needLoadRes);
                }
            }
        }


		/// <summary>
		/// Loads the hero battle res.
		/// </summary>
		private void LoadHeroBattleRes(eSceneType type)
		{
			LoadHeroBattleType loadType = GetLoadHeroBattleType();
			switch(loadType)
			{
			case LoadHeroBattleType.Load_None:
				{

				}
				break;
			case LoadHeroBattleType.Load_Main:
				{
					if (m_FightTeamMember[0] != null) m_FightTeamMember[0].ProcessMsg((uint)MSG_CORE.InitMonomer, true, type);
				}
				break;
			case LoadHeroBattleType.Load_All:
				{
					//加载进入战斗的资源
					for (int i = 0; i < MAX_TEAM_MEM; i++)
					{
						if (m_FightTeamMember[i] != null) m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.InitMonomer, true, type);
					}
				}
				break;
			default:
				for (int i = 0; i < MAX_TEAM_MEM; i++)
				{
					if (m_FightTeamMember[i] != null) m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.InitMonomer, true, type);
				}
				break;
			}
		}
		/// <summary>
		/// 卸载英雄战斗资源
		/// </summary>
		private void UnLoadHeroBattleRes()
		{
			for (int i=0; i < MAX_TEAM_MEM; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].ClearData();
					m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.InitMonomer, false, eSceneType.BATTLE_SCENE);
					m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.RETURN_IDLE, MsgDispatchDir.toChildren, null, 0);
				}
			}
		}

		private void DoPVMEnd()
		{
			for (int i = 0; i < MAX_TEAM_MEM; i++)
			{
				if(m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].ProcessMsg((uint)MSG_CORE.PVMSTAGEEND, MsgDispatchDir.toChildren, null);
                    m_FightTeamMember[i].ClearData();
                } 
            } 
			OnLevelOrName(false, false);
		}

		public void OnAddFriendAssistMem(object param)
		{
			friendAssist = (sEntityConstructionParam)param;
		}

        public void OnDelFriendAssistMem()
        {
            friendAssist = null;
        }

		private void OnPVMEnd()
		{
            ClearGroundAttackData();
            OnDelFriendAssistMem();
			OnResumeFightMem();
			UnLoadHeroBattleRes();
			
			TeamCurRage = 0.0f;
			IsCaptain = true;

            m_fLastDeadSwopHeroTime = 0f;
			DoPVMEnd();

			Messenger.Broadcast<bool>(DgMsgID.EnableFriendHud,false);

        }

		//数据清理工作，主要是manager调用
		public void ClearData()
		{
			OnPVMEnd();

			m_TeamMember.Clear();
            m_dictNeedLoad.Clear();

			for(int i = 0;i < m_FightTeamMember.Length;++i)
			{
                if (m_FightTeamMember[i] == null)
                {
                    continue;
                }

				m_FightTeamMember[i].Destroy(false);
				m_FightTeamMember[i] = null;
			}
				
			for(int i = 0;i < m_LastTeamMember.Length;++i)
				m_LastTeamMember[i] = null;

            if (m_curHero != null)
			    m_curHero.Destroy();

			m_curHero = null;
			m_nHeroIndex = 0;
			m_nChangeIndex = 0;
			m_nLastIndex = 0;

			m_dictToBeCreate.Clear();

			friendAssist = null;

            m_listFightTempID.Clear();
            m_curHeroCampFromPVP = eCampKind.CAMP_HERO;
            m_nTeamID = 0;

			m_nPlayerFightPower = 0;
		}

        //上阵伙伴死亡
        public void OnSomeoneDie(object obj)
        {
            AnimatedEntity entity = obj as AnimatedEntity;
            if (entity != null && entity._bIsFrinedAssist)
            {
                OnDelFriendAssistMem();
            }
            OnDeadSwopHero(entity);
        }

        #region 插入换人阵容

        //更换主角
        public void OnReqSwopHero(int nIndex)
        {
            if (nIndex == 0)
                return;

            if (m_FightTeamMember[nIndex] != null)
            {
                if (RequestSwopHero(m_FightTeamMember[nIndex]))
                {
                    m_curHero.action.DoBattleInputRecord(nIndex == 1 ? (int)F2L_CMD.Swap1 : (int)F2L_CMD.Swap2);
                }
            }
        }

		//使用技能会交出消息ID
		public void OnRequestUseItemSkill(int nSkillID)
		{
		}
        #endregion

		private void CheckDeadSwopHero()
		{
			if (m_fLastDeadSwopHeroTime > 0)
			{
				m_fLastDeadSwopHeroTime -= Time.deltaTime;
				if (m_fLastDeadSwopHeroTime <= 0)
				{
					m_fLastDeadSwopHeroTime = 0;
					
					if (!TryDeadSwopHero())
					{
						WorldManager.Instance().GetLayer<StageLayer>().ProcessMsg((uint)MSG_CORE.BLACK_SCREEN_END, MsgDispatchDir.toChildren);						
					}
				}
			}
		}

		//重新设置英雄模型
		public void ResetEntityModel(eSceneType type)
		{
			for (int i=0; i < MAX_TEAM_MEM; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].ResetEntityModel(type);
				}
			}
		}

		/// <summary>
		/// 主角重连状态设置
		/// </summary>
		public void SetRemote(bool remote)
		{
			for (int i=0; i < MAX_TEAM_MEM; i++)
			{
				if (m_FightTeamMember[i] != null)
				{
					m_FightTeamMember[i].IsRemote = remote;
				}
			}
		}

        public void ClearGroundAttackData()
        {
            for (int i = 0; i < MAX_TEAM_MEM; i++)
            {
                if (m_FightTeamMember[i] != null)
                {
                    m_FightTeamMember[i].ClearBeGroundAttackCount();
                }
            }
        }

        #region 强制同步模式下客户端直接生成服务器兵团的攻击硬直事件

        public void OnNtfAttackHurt(long playerID, G2CAttackHurtNtf data)
        {
            if (!WorldManager.Instance().InForceSyncCopy())
                return;

            if (playerID == 0)
                return;

            if (!WorldManager.Instance().IsInAsyncPVP())
            {
                if (m_curHero != null )
                {
                    if (m_curHero.NetID == data.buddy_guid)
                    {
                        EntityBase attacker = null;
                        EntityManager entityMgr = WorldManager.Instance().GetCurEntityMgr();
                        if (entityMgr != null)
                            attacker = entityMgr.GetAnimEntityByNetID(data.attacker_buddy_guid);
                        m_curHero.DoSyncAttackHurt(data, attacker);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_FightTeamMember.Length; i++)
                {
                    if (m_FightTeamMember[i] != null)
                    {
                        if (m_FightTeamMember[i].NetID == data.buddy_guid)
                        {
                            EntityBase attacker = null;
                            EntityManager entityMgr = WorldManager.Instance().GetCurEntityMgr();
                            if (entityMgr != null)
                                attacker = entityMgr.GetAnimEntityByNetID(data.attacker_buddy_guid);
                            m_FightTeamMember[i].DoSyncAttackHurt(data, attacker);
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #endregion
	}
}
