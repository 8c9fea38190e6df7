/*
 * Builds and drives a floating screen-space HUD above a city entity: a name label, an optional
 * designation icon, a lobby position marker and, for NPCs, a guild building panel with a red dot
 * and click actions. Init keeps the player, NPC or door data it receives and subscribes to name,
 * designation, avatar, marker and NPC tip messages. PreloadPostInit resolves the entity template
 * and starts an asynchronous load of the HUD prefab. Until OnLoadHudNeedOK spawns that prefab from
 * the pool and wires its children, uguiHud is null and the per-frame visibility and position
 * updates do nothing. Destroy returns the instance to the pool.
 */
using System;
using TMPro;
using UnityEngine;
using UEGUI;
using protocol;
using UnityEngine.UI;
using GameData;
using GameModel;
using UnityEngine.Events;
using Tableload;

namespace JalreRia
{
	public class CityHud : CityEntityComponent
	{
		public override void Init(object obj)
		{
			base.RegisterMsg<string>(65545, new MsgCallback<string>(this.OnChangeName));
			base.RegisterMsg(268435524, new MsgCallback(this.OnChangeDesignation));
			base.RegisterMsg(577, new MsgCallback(this.OnChangeAvatar));
			base.RegisterMsg(268435510, new MsgCallback(this.SetPlayerMark));
			base.RegisterMsg(268435511, new MsgCallback(this.ShowNpcHudTip));
			base.RegisterMsg(268435512, new MsgCallback(this.HideNpcHudTip));
			this.uguiBase = new UGUIBase();
			// Exactly one of param, npcInfo or doorInfo is set from this argument, and later
			// methods branch on which one is non-null. Only NPCs listen for ONLINE_TIPS, which
			// refreshes the guild red dot.
			if (obj is CityPlayerData)
			{
				this.param = (CityPlayerData)obj;
			}
			else if (obj is CitySceneNpcInfo)
			{
				this.npcInfo = (CitySceneNpcInfo)obj;
				Global.Messenger.AddListener(DgMsgID.ONLINE_TIPS, new Callback(this.OnUpdateRedPoint));
			}
			else if (obj is CitySceneDoorInfo)
			{
				this.doorInfo = (obj as CitySceneDoorInfo);
			}
		}

		public override void PreloadPostInit()
		{
			base.PreloadPostInit();
			this.m_baseEntity = (CityEntity)this.m_Parent;
			this.UguiHudContainer = UISystem.UguiHudContainer.GetComponent<RectTransform>();
			// The template lookup falls through to the door data when neither player nor NPC data
			// was given. Doors ignore the template height and always sit 2 units above their
			// position.
			if (this.param != null)
			{
				this.tplData = DataLayer.Instance.entityTempData.GetEntityTempByID(this.param.templateId);
			}
			else if (this.npcInfo != null)
			{
				this.tplData = DataLayer.Instance.entityTempData.GetEntityTempByID(this.npcInfo.nTemplateId);
			}
			else
			{
				this.tplData = DataLayer.Instance.entityTempData.GetEntityTempByID(this.doorInfo.nTemplateId);
			}
			this.m_fHudHigh = this.tplData.fHudHigh;
			if (this.doorInfo != null)
			{
				this.m_fHudHigh = 2f;
			}
			this.CreateHud(this.tplData, this.Parent.IsLocalPlayer);
		}

		public override void Update()
		{
			this.UpdateHudShowState();
		}

		public override void LateUpdate()
		{
			this.UpdateHudPositon();
		}

		private void UpdateHudShowState()
		{
			// Matches the HUD's active state to the city's show state while the component is
			// enabled, calling Visible only when the two differ.
			if (WorldManager.Instance().m_CityGame != null && this.uguiHud != null && this.bEnable && this.uguiHud.gameObject.activeInHierarchy != WorldManager.Instance().m_CityGame.cityShowState)
			{
				this.uguiHud.Visible(WorldManager.Instance().m_CityGame.cityShowState, true);
			}
		}

		private void UpdateHudPositon()
		{
			if (this.uguiHud != null)
			{
				// Door positions come from the fixed-point transform position scaled by 0.0001, so
				// a stored x of 25000 becomes 2.5. Other entities use their main Unity transform.
				if (this.doorInfo != null)
				{
					this.m_vecCurPos.x = (float)this.Parent.Transform.Pos.x * 0.0001f;
					this.m_vecCurPos.y = (float)this.Parent.Transform.Pos.y * 0.0001f;
					this.m_vecCurPos.z = (float)this.Parent.Transform.Pos.z * 0.0001f;
				}
				else
				{
					this.m_vecCurPos = this.Parent.Transform.MainTrans.position;
				}
				this.m_vecCurPos.y = this.m_vecCurPos.y + this.m_fHudHigh;
				// The raised world point is projected to the screen, then converted to local
				// coordinates inside the HUD container through its canvas camera, which places the
				// HUD over the entity.
				Vector2 vector = (CameraManager.Instance as CCameraManager).WorldToScreenPoint(ref this.m_vecCurPos, true);
				Camera worldCamera = this.UguiHudContainer.transform.parent.GetComponent<Canvas>().worldCamera;
				Vector2 vector2;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(this.UguiHudContainer, vector, worldCamera, out vector2);
				Vector3 localPosition = this.uguiHud.transform.localPosition;
				this.uguiHud.transform.localPosition = new Vector3(vector2.x, vector2.y, 0f);
				if (this.m_designation.gameObject.activeSelf)
				{
					this.m_sprMark.transform.localPosition = new Vector3(115f, 210f, 0f);
				}
				else
				{
					this.m_sprMark.transform.localPosition = new Vector3(115f, 120f, 0f);
				}
				// m_lastPosZ follows the world z only after it has moved by at least 0.05.
				if (Mathf.Abs(this.m_vecCurPos.z - this.m_lastPosZ) >= 0.05f)
				{
					this.m_lastPosZ = this.m_vecCurPos.z;
					int num = (int)(this.m_lastPosZ * 100f);
				}
			}
		}

		/// <summary>
		/// Moves pos1 toward pos2 in x and y by a fraction based on the larger axis gap d and on
		/// speed. The fraction is 1 (a snap) when d is below speed or more than 300 times speed.
		/// Above 100 times speed it is 10*speed/d, above 10 times it is 5*speed/d, and otherwise it
		/// is speed/d. With speed 1 and d 50 the fraction is 0.1; with d 200 it is 0.05. The
		/// returned z is always 0.
		/// </summary>
		private Vector3 lerpSpeed(Vector3 pos1, Vector3 pos2, float speed)
		{
			float x = 0f;
			float y = 0f;
			float num = 1f;
			float num2 = Mathf.Abs(pos1.x - pos2.x);
			float num3 = Mathf.Abs(pos1.y - pos2.y);
			float num4 = Mathf.Max(num2, num3);
			if (num4 < speed)
			{
				num = 1f;
			}
			else if (num4 / speed > 300f)
			{
				num = 1f;
			}
			else if (num4 / speed > 100f)
			{
				num = speed * 10f / num4;
			}
			else if (num4 / speed > 10f)
			{
				num = speed * 5f / num4;
			}
			else
			{
				num = speed / num4;
			}
			x = Mathf.Lerp(pos1.x, pos2.x, num);
			y = Mathf.Lerp(pos1.y, pos2.y, num);
			return new Vector3(x, y, 0f);
		}

		public override void Destroy()
		{
			// Despawn uses the same asset key the instance was spawned under in OnLoadHudNeedOK.
			AssetManager.UnloadAndRemoveUsedAsset(this);
			if (this.uguiHud != null)
			{
				this.uguiHud.Visible(false, true);
				string prefabName = "RUP_UguiHud";
				PoolManager.Instance().Despawn(prefabName, this.uguiHud.gameObject, PoolNames.lsVisual, true);
			}
			if (this._buildingRoot != null) this._buildingRoot.Visible(false, true);
			if (this._guildBtn != null) this._guildBtn.RemoveClickAction(new UnityAction<GameObject>(OnClickBuilding));
			// The listener is removed for every entity kind, even though Init adds it only for
			// NPCs.
			Global.Messenger.RemoveListener(DgMsgID.ONLINE_TIPS, new Callback(OnUpdateRedPoint));
			this.uguiBase.OnDestroy();
			base.Destroy();
		}

		public override void _SetEnable(bool bEnable)
		{
			base._SetEnable(bEnable);
			// Toggles the HUD object only when its active state differs from the requested one.
			if (this.uguiHud != null && this.uguiHud.gameObject.activeSelf != bEnable)
			{
				this.uguiHud.gameObject.SetActive(bEnable);
			}
		}

		public bool IsRender()
		{
			if (this.uguiHud != null)
			{
				return this.uguiHud.gameObject.activeSelf;
			}
			return false;
		}

		public virtual void SetDesignation(bool bGet, string atlas, string iconName)
		{
			// Hides the icon when the designation was not found or when either sprite name is null
			// or empty.
			if (!bGet || string.IsNullOrEmpty(atlas) || string.IsNullOrEmpty(iconName))
			{
				this.m_designation.gameObject.SetActive(false);
			}
			else
			{
				this.m_designation.gameObject.SetActive(true);
				this.uguiBase.SetSprite(this.m_designation, atlas, iconName, false);
			}
		}

		public virtual void SetName(string strName)
		{
			this.m_labName.text = this.ParseConcatName(strName);
		}

		private string ParseConcatName(string strName)
		{
			// In PVR mode the name gets a server suffix taken from the GUID. For example,
			// 1234567890123 / 1000000000 = 1234, and 1234 % 10000 = 1234, which appends .S1234服.
			if (this.m_baseEntity != null && WorldManager.Instance().IsInPVR())
			{
				strName += string.Format(".S{0}服", this.m_baseEntity.PlayerGUID / 1000000000L % 10000L);
			}
			return strName;
		}

		public virtual void SetNameColor(Color color)
		{
			this.m_labName.color = color;
		}

		public virtual void SetEffectColor(Color color)
		{
		}

		/// <summary>
		/// Both parameters are ignored. The prefab is loaded by key, and the work finishes
		/// asynchronously in OnLoadHudNeedOK.
		/// </summary>
		private void CreateHud(EntityTplData data, bool isLocalPlayer)
		{
			string b = "RUP_UguiHud";
			AssetManager.globalAssetManager.LoadAssetObject(b, new Callback<string, UnityEngine.Object>(this.OnLoadHudNeedOK));
		}

		private void OnLoadHudNeedOK(string strAssetID, UnityEngine.Object obj)
		{
			// A failed load leaves uguiHud null, so no HUD is shown and the update methods skip
			// all their work.
			if (obj == null)
			{
				return;
			}
			AssetManager.AddToUsedAssets(this, strAssetID);
			// Records the asset as used by this component, spawns a pooled instance at y 10000 and
			// reparents it under the container with identity scale and rotation. The
			// UpdateHudPositon call at the end moves it into place.
			GameObject gameObject = PoolManager.Instance().Spawn(strAssetID, obj as GameObject, new Vector3(0f, 10000f, 0f), PoolNames.lsVisual, true, null);
			gameObject.name = this.tplData.strName;
			this.uguiHud = gameObject.transform;
			this.uguiHud.transform.SetParent(this.UguiHudContainer);
			this.uguiHud.transform.localScale = Vector3.one;
			this.uguiHud.transform.SetParent(this.UguiHudContainer.transform);
			this.uguiHud.localEulerAngles = Vector3.zero;
			this.uguiHud.localScale = Vector3.one;
			// All children are hidden first. Then only entity_name is re-enabled and its own
			// children are hidden, so each spawn starts from the same state. The name label is
			// switched back on below.
			for (int i = 0; i < this.uguiHud.childCount; i++)
			{
				this.uguiHud.GetChild(i).gameObject.SetActive(false);
			}
			gameObject = this.uguiHud.Find("entity_name").gameObject;
			gameObject.transform.localScale = Vector3.one;
			gameObject.gameObject.SetActive(true);
			for (int i = 0; i < gameObject.transform.childCount; i++)
			{
				gameObject.transform.GetChild(i).gameObject.SetActive(false);
			}
			this.m_sprMark = this.uguiHud.Find("entity_name").Find("1p").GetComponent<UEImage>();
			this.m_sprMarkObj = this.m_sprMark.gameObject;
			this.m_labName = gameObject.transform.Find("Label").GetComponent<TextMeshProUGUI>();
			this.m_designation = gameObject.transform.Find("designation").GetComponent<UEImage>();
			if (this.Parent.IsNpc || this.Parent.IsJumpPoint)
			{
			}
			this.m_labName.transform.localScale = Vector3.one;
			this.m_labName.gameObject.SetActive(true);
			this.m_designation.gameObject.SetActive(false);
			// SetUse always turns the name on here, while the template's name, hp and title flags
			// are only stored in the m_bParam fields.
			this.SetUse(true, this.tplData.bUseHp, this.tplData.bUseTitle, null, false);
			this.m_bParam_NameUse = this.tplData.bUseName;
			this.m_bParam_HpUse = this.tplData.bUseHp;
			this.m_bParam_TitleUse = this.tplData.bUseTitle;

			// 行会图标
			this._buildingRoot = this.uguiHud.Find("guildIcon").gameObject;
			this._redPoint = this._buildingRoot.transform.Find("hongdian").gameObject;

			// Kind 7 entities read their jump type from the jump point table by doorInfo.nId, so
			// this branch needs door data. Jump type 1 gets one name colour; any other type, or a
			// missing row, gets the other.
			if (this.Parent.Kind == 7)
			{
				StrucCTblJumpPoint jumpData = global::tablemgr.Instance.g_oTblJumpPoint.Get(this.doorInfo.nId);
				if (jumpData != null && jumpData.m_nJumpType == 1)
				{
					this.SetNameColor(new Color(0.49803922f, 0.35686275f, 0.1882353f, 1f));
				}
				else
				{
					this.SetNameColor(new Color(0.92156863f, 0.14509805f, 0.36862746f, 1f));
				}
				this.SetEffectColor(Color.white);
			}
			else
			{
				if (this.Parent.IsLocalPlayer)
				{
					this.SetNameColor(new Color(1f, 0.9137255f, 0.5176471f, 1f));
				}
				else
				{
					this.SetNameColor(new Color(0.9882353f, 0.9607843f, 0.8784314f, 1f));
				}
				this.SetEffectColor(new Color(0.34901962f, 0.21568628f, 0.14509805f, 1f));
			}
			// NPCs have their name set and then cleared, so their label stays empty and the guild
			// building panel is shown instead.
			if (this.param != null)
			{
				this.InitName(this.param.playerId, this.param.nickName, this.param.showInfo);
			}
			else if (this.npcInfo != null)
			{
				this.InitName(0L, this.npcInfo.strName.GetLanguageStr(), null);
				this.m_labName.text = "";
				
				// 设置行会建筑信息
				this.SetupGuildBuildingInfo(this._buildingRoot);
			}
			else
			{
				this.InitName(0L, this.doorInfo.strName.GetLanguageStr(), null);
			}
			// SetPlayerMark relies on m_sprMarkObj, which is assigned above. The final position
			// update places the new HUD at once.
			this.CreateChatItem();
			this.CreateNpcTipDialog();
			this.SetPlayerMark();
			this.UpdateHudPositon();
		}

		// 设置行会建筑信息
		private void SetupGuildBuildingInfo(UnityEngine.GameObject buildingNode)
		{
			// Gives the node a Canvas and a GraphicRaycaster so its button can receive UI clicks.
			// It then finds the icon, button, title and description by child name, binds
			// OnClickBuilding and fills in the panel. The button and both texts are checked for
			// null before use.
			if (this.npcInfo == null || buildingNode == null) return;
			
			// 显示节点
			buildingNode.SetActive(true);
			
			// 添加点击事件
			buildingNode.AddComponent<GraphicRaycaster>();
			buildingNode.AddComponent<Canvas>();
			
			// 获取建筑信息
			this._guildBuildingIcon = buildingNode.FindComponent<UEImage>("buildingIcon");
			this._guildBtn = buildingNode.FindComponent<UETMPButton>("guildBuildingBG");
			this._guildBuildTitle = buildingNode.FindComponent<UETMPText>("guildBuildingTitle");
			this._guildBuildDesc = buildingNode.FindComponent<UETMPText>("guildBuildingDesc");
			this._redPoint = buildingNode.transform.Find("hongdian")?.gameObject;
			
			// 绑定点击事件
			if (this._guildBtn != null)
			{
				this._guildBtn.AddClickAction(OnClickBuilding);
			}
			
			// 更新UI
			this.UpdateGuildBuildingInfo();
		}

		// 更新行会建筑信息
		private void UpdateGuildBuildingInfo()
		{
			// The sprite and text keys are built from the NPC id. For example, id 3 gives the icon
			// guild_icon_gonghui_03 and the description key key_town_npc_3_desc, while id 12 would
			// give guild_icon_gonghui_012.
			if (this.npcInfo == null) return;
			
			// 更新图标
			this.uguiBase.SetSprite(this._guildBuildingIcon, "ugui_guild_atlas", $"guild_icon_gonghui_0{this.npcInfo.nId}");
			
			// 更新标题和描述
			if(this._guildBuildTitle != null) this._guildBuildTitle.text = this.npcInfo.strName.GetLanguageStr();
			if(this._guildBuildDesc != null) this._guildBuildDesc.text = DataLayer.Instance.languageData.GetLanguageText($"key_town_npc_{this.npcInfo.nId}_desc");
			
			// 更新红点
			this.UpdateRedPointVisibility();
		}

		// 更新红点显隐
		private void OnUpdateRedPoint()
		{
			this.UpdateRedPointVisibility();
		}

		// 更新红点显隐
		private void UpdateRedPointVisibility()
		{
			// The dot is hidden first and shown only if one of the red points listed for this
			// building exists. Id 6 and any unlisted id keep it hidden.
			if (this._redPoint == null || this.npcInfo == null) return;
			
			// 默认隐藏
			this._redPoint.SetActive(false);
			
			// 根据ID查表显示红点
			switch (this.npcInfo.nId)
			{
				case 1: // 福神庙
					this.CheckAndShowRedPoint(MainRedPoint.EM_RP_GuildFshAllGift, MainRedPoint.EM_RP_GuildFshTask);
					break;
				case 4: // 道具商会
					this.CheckAndShowRedPoint(MainRedPoint.EM_RP_GuildStore);
					break;
				case 5: // 贡献学堂
					this.CheckAndShowRedPoint(MainRedPoint.EM_RP_GuildStudy);
					break;
				case 2: // 占据头像
					this.CheckAndShowRedPoint(MainRedPoint.EM_RP_GuildOSelfHead);
					break;
				case 3: // 行会BOSS
					this.CheckAndShowRedPoint(MainRedPoint.EM_RP_GuildCut);
					break;
				case 6: // 行会Gank
					break;
			}
		}

		// 检查并显示红点
		private void CheckAndShowRedPoint(params MainRedPoint[] redPointTypes)
		{
			// One non-null red point among the given types is enough, and the loop stops at the
			// first one found.
			foreach (var type in redPointTypes)
			{
				var redPoint = ModelLayer.Instance.guildMyModel.GetRedPoint(type);
				if (redPoint != null)
				{
					this._redPoint.SetActive(true);
					break;
				}
			}
		}

		// 点击建筑
		private void OnClickBuilding(GameObject obj)
		{
			// Each building id opens its own guild UI through a broadcast. Id 2 first checks that
			// the battle chapter system is open; if it is not, it shows the not-open notice and
			// opens nothing.
			if (this.npcInfo == null) return;
			
			// 根据ID执行不同操作
			switch (this.npcInfo.nId)
			{
				case 1: // 福神庙
					Global.Messenger.Broadcast(DgMsgID.UI_GUILD_OPEN_GIFT);
					break;
				case 2: // 占据头像
					if (!ModelLayer.Instance.systemOpenModel.IsSystemOpen((int)ENSystemID.EN_SYSTEM_Guild_BattleChapter))
					{
						ModelLayer.Instance.systemOpenModel.SystemNotOpenShow(ENSystemID.EN_SYSTEM_Guild_BattleChapter);
						return;
					}
					Global.Messenger.Broadcast<String>(DgMsgID.UI_BROADCAST_OPEN,"UGUI_guildBattleChapterCtrl");
					break;
				case 3: // 行会BOSS
					Global.Messenger.Broadcast(DgMsgID.UI_GUILD_OPEN_BOSS);
					break;
				case 4: // 道具商会
					Global.Messenger.Broadcast(DgMsgID.UI_GUILD_OPEN_SHOP);
					break;
				case 5: // 贡献学堂
					Global.Messenger.Broadcast(DgMsgID.UI_GUILD_OPEN_EXCHANGE);
					break;
				case 6: // 行会Gank
					Global.Messenger.Broadcast(DgMsgID.UI_GUILD_OPEN_GANK);
					break;
			}
		}

		private void OnClickHUD(GameObject go)
		{
			// Only NPCs and jump points forward the click, and only when they have a
			// CityRayCastComp.
			if (this.Parent.IsNpc || this.Parent.IsJumpPoint)
			{
				CityRayCastComp component = this.Parent.GetComponent<CityRayCastComp>();
				if (component != null)
				{
					component.OnClickEntity();
				}
			}
		}
		private void CreateChatItem()
		{
		}

		private void CreateNpcTipDialog()
		{
		}

		protected virtual void InitName(long playerID, string name, MasterShowInfo showInfo = null)
		{
			// The designation is looked up only when showInfo carries a non-zero title id.
			// Otherwise it keeps the hidden state set in OnLoadHudNeedOK.
			this.m_nPlayerGuid = playerID;
			this.SetName(name);
			if (showInfo != null && showInfo.title_id != 0)
			{
				string iconName = "";
				string atlas = "";
				bool masterDesignation = ModelLayer.Instance.playerModel.m_MasterModel.GetMasterDesignation(showInfo.title_id, out atlas, out iconName);
				this.SetDesignation(masterDesignation, atlas, iconName);
			}
		}

		public void SetUse(bool bUseName, bool bUseHp, bool bUseTitle, string bloodName = null, bool alwaysShowBlood = false)
		{
			// Only the name flag changes what is shown; the hp and title flags are just stored.
			this.m_bNameUse = bUseName;
			this.m_bHpUse = bUseHp;
			this.m_bTitleUse = bUseTitle;
			if (this.m_labName != null && this.m_labName.gameObject.activeSelf != bUseName)
			{
				this.m_labName.gameObject.SetActive(bUseName);
			}
		}

		public void SetPlayerMark()
		{
			// The marker is hidden by default. It is shown only while the player has a lobby room
			// that lists this entity's GUID, using the 1p sprite for position index 1 and the 2p
			// sprite for any other index.
			this.m_sprMarkObj.Visible(false, true);
			if (ModelLayer.Instance.lobbyRoomModel.GetHasRoom())
			{
				LobbySingleRoomInfo mySelfRoom = ModelLayer.Instance.lobbyRoomModel.GetMySelfRoom();
				MatchMemberInfo infoById = mySelfRoom.GetInfoById(this.Parent.PlayerGUID);
				if (infoById != null && this.m_sprMark != null)
				{
					if (infoById.m_posIndex == 1)
					{
						this.uguiBase.SetSprite(this.m_sprMark, "ugui_westernjourney_atlas", "biaoqian_1p_big");
						this.m_sprMark.Visible(true, true);
					}
					else
					{
						this.uguiBase.SetSprite(this.m_sprMark, "ugui_westernjourney_atlas", "biaoqian_2p_big");
						this.m_sprMark.Visible(true, true);
					}
				}
			}
		}

		public void OnChangeDesignation()
		{
			if (this.m_designation == null)
			{
				return;
			}
			string iconName = "";
			string atlas = "";
			// The designation comes from the player model's current master designation, not from
			// this entity's own data.
			int masterDesignationId = ModelLayer.Instance.playerModel.m_MasterModel.GetMasterDesignationId();
			bool masterDesignation = ModelLayer.Instance.playerModel.m_MasterModel.GetMasterDesignation(masterDesignationId, out atlas, out iconName);
			this.SetDesignation(masterDesignation, atlas, iconName);
		}

		public void OnChangeName(string obj)
		{
			// Renames are ignored while the name label is switched off through SetUse.
			if (this.m_bNameUse)
			{
				this.SetName(obj);
			}
		}

		public void OnChangeAvatar()
		{
			// m_baseEntity is Parent cast in PreloadPostInit, so this call re-applies the entity's
			// current main object to its own transform.
			this.Parent.Transform.SetMainObj(this.m_baseEntity.Transform.MainObj);
			base.SetDoEventReturnFlag(false);
		}

		private void HideNpcHudTip()
		{
			// Returns early when the HUD has not been loaded or is inactive in the hierarchy.
			if (!this.uguiHud || !this.uguiHud.gameObject.activeInHierarchy)
			{
				return;
			}
			if (this.Parent.IsNpc && this.npcInfo != null)
			{
			}
		}

		private void ShowNpcHudTip()
		{
			if (!this.uguiHud || !this.uguiHud.gameObject.activeInHierarchy)
			{
				return;
			}
			if (this.Parent.IsNpc && this.npcInfo != null && !string.IsNullOrEmpty(this.npcInfo.strHudCont))
			{
			}
		}

		private int cityHudNameDepth = 2;

		private UIWidget m_widName;

		private TextMeshProUGUI m_labName;

		private Transform uguiHud;

		private UEImage m_designation;

		private UEImage m_sprMark;

		private GameObject m_sprMarkObj;

		private const string hudAtlas = "ugui_battle_atlas";

		private EntityTplData tplData = null;

		protected CityEntity m_baseEntity;

		private UGUIBase uguiBase;

		private bool m_bParam_NameUse;

		private bool m_bParam_HpUse;

		private bool m_bParam_TitleUse;

		private bool m_bNameUse;

		private bool m_bHpUse;

		private bool m_bTitleUse;

		/// <summary>
		/// Height in world units added above the entity before the HUD is projected to the screen.
		/// </summary>
		private float m_fHudHigh;

		private float m_lastPosZ;

		private Vector3 m_vecCurPos;

		private Vector3 m_uiPosition;

		private Vector3 m_MoveDir;

		private long m_nPlayerGuid;

		private int posIdleIndex = 0;

		private CityPlayerData param;

		private CitySceneNpcInfo npcInfo;

		private CitySceneDoorInfo doorInfo;

		private RectTransform UguiHudContainer;
		
		// 行会建筑节点
		private GameObject _buildingRoot;
		private UEImage _guildBuildingIcon;
		private UETMPButton _guildBtn;
		private UETMPText _guildBuildTitle;
		private UETMPText _guildBuildDesc;
		/// <summary>
		/// _redPoint is first found under guildIcon in OnLoadHudNeedOK and is looked up again for
		/// NPCs in SetupGuildBuildingInfo.
		/// </summary>
		private GameObject _redPoint;
	}
}
