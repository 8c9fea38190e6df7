/*
 * Drives the overhead battle HUD for one entity: a pooled UGUI prefab with name, designation,
 * player mark, cursor, health and protect sliders, five-element icon, head buff slots and an
 * effect counter, plus two companion prefabs for magic selection and skill charge. Init registers
 * message handlers and reads the template's HUD height. PreloadPostInit, once the entity's main
 * object exists, starts the prefab loads, whose callbacks (possibly later) fill the widget fields.
 * Every late update projects the entity position plus a scaled height into the HUD container's
 * local space. Frame updates tick buff slots and fade monster health bars, and recycling or
 * Destroy clears and despawns what the loads created.
 */
using System.Collections.Generic;
using BattleLogic;
using Data.CopyData.HDMethod;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GameData;
using GameModel;
using TMPro;
using protocol;
using Protocol;
using JalreRia;
using UEGUI;



namespace BattleVisual
{
    /// <summary>
    /// Visual HUD component bound to Parent; most members assume the prefab loads in
    /// PreloadPostInit have completed, since widget fields stay null until their load callbacks
    /// run.
    /// </summary>
    public class CLSHudComp : AbstractVisual.LSHudComp
    {
        #region Field
        /// <summary>
        ///   战斗中UGUI依赖的基础属性
        /// </summary>
        private UGUIBase uguiBase;

        /// <summary>
        /// Used only by OpenPlayerMark; SetPlayerMark names its atlas directly instead.
        /// </summary>
        private const string hudAtlas = "ugui_battle_atlas";

        /// <summary>
        /// Asset keys that double as pool prefab names; Destroy despawns each object under the same
        /// key it was spawned with, so a key and its despawn call must change together.
        /// </summary>
        private const string hudId = "RUP_UguiHud";
        private const string chargeHudId = "RUP_ChargeSkillHud";
        private const string magicHudId = "RUP_MagicHud";

        private TextMeshProUGUI m_labName; //名字
        private Transform m_transName;
        private UEImage m_sprMark; //Player1p 或 Player2p
        private UEImage designationIcon;
        private GameObject m_sprMarkObj;
        private GameObject m_Cursor; //光标
        private TextMeshProUGUI
            m_CursorLabel; //因为gameobject没有提供公共属性访问途径,但是多人游戏(大地图)中需要设定2pn/1pn,所以需要提供这种做法,用做多人游戏同时显示

        private UEImage m_fiveElements; //五行
        private BattleSelectMagicHud battleSelectMagicHud; //选法
        private SkillChargeHud skillChargeHud;

        private Transform m_transEntity; //实体
        private GameObject m_buffObj; //buff显示栏对象
        /// <summary>
        /// CreateBuffList looks up exactly this many children named buff01, buff02 and so on under
        /// buff/layout, so the prefab must contain a matching child for every slot.
        /// </summary>
        public const int HeadBuffNum = 5; //headBuff显示数量
        private List<BuffBoxHeadItem> lst_buffBoxHead; //头顶buff显示
        private HorizontalLayoutGroup m_BuffGrid;
        private UIHudEffectNumberCounter m_effNumCounter;

        protected bool m_bNameUse;
        private int nStartFrame = -1;

        /// <summary>
        /// World-space height of the HUD above the entity origin, read from the template;
        /// multiplied by hudHeightRatio before projection.
        /// </summary>
        private float m_fHudHigh;
        private Vector3 m_vecCurPos;
        private EntityTplData m_cTplData;
        /// <summary>
        /// Scale applied to m_fHudHigh; the default 1 keeps the template height unchanged.
        /// </summary>
        private float hudHeightRatio = 1;

        private Vector3 m_CurMagicVecPos;
        private long m_nPlayerGuid;
        private string m_lastBuffName;


        /// <summary>
        /// Null until the main prefab is spawned; UpdateHudPositon and CheckRender test it, while
        /// setters such as SetName or SetHudActive expect it to be loaded already.
        /// </summary>
        private GameObject uguiHud;
        private CanvasGroup uguiHudCanvasGroup;
        private GameObject chargeHud;
        private GameObject magicHud;
        private Slider protectSlider;
        private RectTransform UguiHudContainer;
        private Canvas parentCanvas;
        private Slider bloodSliderEnemy;
        private Slider bloodSliderFriend;
        private Slider bloodSlider;
        private CanvasGroup canvasGroup;
        /// <summary>
        /// Decided in OnUguiHudLoaded from entity kind and battle type; SetHpValue and
        /// SetHpSliderVisible do nothing while it is false, so entities without a bar never change
        /// slider value or alpha.
        /// </summary>
        private bool m_bHpUse;
        public Transform TransHud => uguiHud.transform;

        public override void RefreshHudHeightRatio(float ratio)
        {
            // Ratio arrives in ten-thousandths: 10000 gives 1.0 and 15000 gives 1.5, so a template
            // height of 2 becomes 3 world units.
            hudHeightRatio = ratio / 10000f;
        }

        public override void Init(LSGame game, object obj)
        {
            // Handlers are registered before the template check, so an entity with TemplateID 0
            // still receives messages but keeps a null template and a HUD height of zero.
            base.Init(game, obj);
            EnableBloodFadeOutEff = true;
            RegisterMsg<int>(MsgType.MsgTypeFiveElementChange, OnChangeFiveElement);
            RegisterMsg<bool>(MsgType.MsgTypeMagicSelectOpen, OnChangeMagicSelect);
            RegisterMsg(MsgType.MsgTypeMagicEquipChange, OnMagicEquip);
            RegisterMsg(MsgType.MsgTypeMagicUse, OnMagicUse);
            RegisterMsg(MsgType.HeroChange, OnChangeHero);
            RegisterMsg<bool, SkillChargeData, float>(MsgType.MsgTypeChargeSkillHudChange,
                OnChargeSkillHudChange);
            RegisterMsg<int>(MsgType.MsgTypeChargeSkillConditionBreak, OnChargeSkillBreakConditionChange);
            RegisterMsg<int>(MsgType.MsgTypeChargeSkillConditionBreak2, OnChargeSkillBreakConditionChange);
            Global.Messenger.AddListener<int>((DgMsgID)DMsgID.OnGetPickItem, OnGetPickItem);
            // Created before the early return so recycling can always call OnDestroy on it.
            uguiBase = new UGUIBase();
            if (Parent.TemplateID == 0) return;
            m_cTplData = DataLayer.Instance.entityTempData.GetEntityTempByID(Parent.TemplateID);
            m_fHudHigh = m_cTplData.fHudHigh;
        }

        public override void InitOnGetFromPool(object param)
        {
            // A pooled instance gets the template re-read and the fade state reset to the same
            // values the field initialisers give a new instance.
            base.InitOnGetFromPool(param);
            m_cTplData = DataLayer.Instance.entityTempData.GetEntityTempByID(Parent.TemplateID);
            m_fHudHigh = m_cTplData.fHudHigh;
            EnableBloodFadeOutEff = true;
            m_bTakeTime = false;
            m_fAlpha = 0;
            m_fMaxTime = 2;
            m_fCurTime = 0;
        }

        public override void ResetOnRecycleByPool()
        {
            base.ResetOnRecycleByPool();
            ((IMsgPipe)this).Destroy();
            // Widget references are dropped here; the next reuse rebuilds them through
            // PreloadPostInit, which also reloads the template cleared below.
            uguiHud = null;
            m_transEntity = null;
            m_transName = null;
            m_labName = null;
            m_fiveElements = null;
            m_sprMark = null;
            m_sprMarkObj = null;
            m_buffObj = null;
            nStartFrame = -1;
            m_effNumCounter = null;
            m_bNameUse = false;
            m_fHudHigh = 0;
            m_vecCurPos = Vector3.zero;
            m_cTplData = null;
            m_CurMagicVecPos = Vector3.zero;
            m_nPlayerGuid = 0;
            hudHeightRatio = 1;
            uguiBase.OnDestroy();
        }

        public override void PreloadPostInit()
        {
            //添加Hud脚本
            if (Parent.Visual.MainObj != null)
            {
                m_transEntity = (Parent.Visual.MainObj as GameObject).transform;
                m_nPlayerGuid = Parent.PlayerGUID;

                // Init or InitOnGetFromPool usually set the template already; it is loaded here
                // only when missing.
                if (m_cTplData == null)
                {
                    m_cTplData = DataLayer.Instance.entityTempData.GetEntityTempByID(Parent.TemplateID);
                }

                UguiHudContainer = UISystem.UguiHudContainer as RectTransform;
                // The loads start in this order but finish through callbacks, so any HUD field may
                // still be null right after this call.
                CreateHud(m_cTplData);
                CreateMagicSelectHud();
                CreateChargeSkillHud();
                // Affects the canvas group only if the main prefab is already loaded; a prefab
                // arriving later is made visible by OnUguiHudLoaded without regard to this call.
                SetRender(false);
            }
        }

        public override void Update()
        {
            // StateId不可控
            if (!PlayerBattleCopyItemDynaData.CanControlMagicState(Parent.Behavior.StateMain.CurSubState.StateID))
            {
                if (battleSelectMagicHud != null && battleSelectMagicHud.m_transform.gameObject.activeSelf)
                {
                    if (Parent.PlayerGUID == Parent.EntityWorld.EntitySelf.PlayerGUID)
                    {
                        battleSelectMagicHud.Hide();
                    }
                    else
                    {
                        battleSelectMagicHud.OnHideMagic();
                    }
                }
            }

            // Companion HUDs tick every frame once created; the charge HUD only while it is
            // showing.
            if (battleSelectMagicHud != null)
                battleSelectMagicHud.Update();
            if (skillChargeHud != null && skillChargeHud.isShow)
                skillChargeHud.Update();
        }

        public override void CloseBattleSelectMagicHud()
        {
            if (battleSelectMagicHud != null)
            {
                battleSelectMagicHud.OnHideMagic();
            }
        }


        public override void LateUpdate()
        {
            // Positioning runs after movement so the HUD matches the entity's final position for
            // the frame.
            UpdateHudPositon();
        }

        public override void AttachToWorld()
        {
            base.AttachToWorld();
            // Must be balanced by the removals in DetachFromWorld, otherwise the framework keeps
            // calling a detached component.
            game.lsFramework.OnVisualLateUpdate += OnVisualLateUpdate;
            game.lsFramework.OnVisualUpdate += OnVisualUpdate;
        }

        public override void DetachFromWorld()
        {
            base.DetachFromWorld();
            game.lsFramework.OnVisualLateUpdate -= OnVisualLateUpdate;
            game.lsFramework.OnVisualUpdate -= OnVisualUpdate;
        }

        public void OnVisualLateUpdate()
        {
            UpdateHudPositon();
        }

        /// <summary>
        /// Ticks visible head buff slots and runs the delayed health-bar fade for monsters; the
        /// time argument is not used.
        /// </summary>
        public void OnVisualUpdate(double elapseTimeLeft)
        {
            if (Parent == null) return;
            if (lst_buffBoxHead != null)
            {
                for (var i = 0; i < lst_buffBoxHead.Count; i++)
                {
                    // Only active slots that hold a buff are ticked.
                    if (!lst_buffBoxHead[i].go_item.activeSelf)
                        continue;
                    if (lst_buffBoxHead[i].curBuff != null)
                    {
                        lst_buffBoxHead[i].Update();
                    }
                }
            }

            // Fade example: after SetHpValue sets alpha to 1 and restarts the timer, nothing
            // changes for m_fMaxTime (2 s), then alpha drops by 4 per second, reaching 0 after
            // 0.25 s, when the timer stops.
            if (EnableBloodFadeOutEff && Parent.IsMonster)
            {
                if (m_bTakeTime)
                {
                    m_fCurTime += Time.deltaTime;
                    if (m_fCurTime >= m_fMaxTime)
                    {
                        m_fAlpha -= Time.deltaTime * 4;
                        if (m_fAlpha < 0)
                        {
                            m_fAlpha = 0;
                            // Timer and flag are reset together so the next SetHpValue starts a
                            // full hold period.
                            m_fCurTime = 0;
                            m_bTakeTime = false;
                        }

                        // Alpha is written only in the fade phase; during the hold the value set
                        // by SetHpValue stays.
                        canvasGroup.alpha = m_fAlpha;
                    }
                }
            }
        }

        /// <summary>
        /// Each HUD piece follows the same path: world point above the entity, screen point from
        /// the game camera manager, then a local point inside UguiHudContainer using the parent
        /// canvas's camera.
        /// </summary>
        private void UpdateHudPositon()
        {
            if (uguiHud != null)
            {
                // Example: entity at y 0, template height 2 and ratio 1 put the anchor at y 2.
                m_vecCurPos = m_transEntity.position;
                m_vecCurPos.y += m_fHudHigh * hudHeightRatio;
                Vector2 screenPoint = (LSSingleton<CameraManager>.Instance as CCameraManager).WorldToScreenPoint(ref m_vecCurPos, true);
                // Canvas is looked up once on the container's parent and cached; its worldCamera
                // is what RectTransformUtility expects for the conversion.
                if (parentCanvas == null)
                    parentCanvas = UguiHudContainer.transform.parent.GetComponent<Canvas>();
                var uiCamera = parentCanvas.worldCamera;
                // 将屏幕空间上的工作职权更改为本地的UGUI组件。
                Vector2 localPos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(UguiHudContainer, screenPoint,
                    uiCamera, out localPos);
                // Z is forced to 0 so the HUD stays in the container's plane.
                uguiHud.transform.localPosition = new Vector3(localPos.x, localPos.y, 0);

                // The mark sits higher (210 instead of 120) while the designation icon is visible,
                // so the two do not overlap.
                if (designationIcon.gameObject.activeSelf)
                {
                    m_sprMark.transform.localPosition = new Vector3(115, 210);
                }
                else
                {
                    m_sprMark.transform.localPosition = new Vector3(115, 120);
                }
            }

            if (battleSelectMagicHud != null)
            {
                m_CurMagicVecPos = m_transEntity.position;
                // Magic wheel sits 0.7 units lower before scaling: height 2 and ratio 1.5 give (2
                // - 0.7) * 1.5 = 1.95.
                m_CurMagicVecPos.y += (m_fHudHigh - 0.7f) * hudHeightRatio;
                Vector2 screenPoint = (LSSingleton<CameraManager>.Instance as CCameraManager).WorldToScreenPoint(
                    ref m_CurMagicVecPos, true);
                if (parentCanvas == null)
                    parentCanvas = UguiHudContainer.transform.parent.GetComponent<Canvas>();
                var uiCamera = parentCanvas.worldCamera;
                // 将屏幕空间上的工作职权更改为本地的UGUI组件。
                Vector2 localPos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(UguiHudContainer, screenPoint,
                    uiCamera, out localPos);
                battleSelectMagicHud.m_transform.localPosition = new Vector3(localPos.x, localPos.y, 0);
            }

            if (skillChargeHud != null && skillChargeHud.isShow)
            {
                // The world point is kept in the charge HUD's own field and passed by reference to
                // the projection.
                skillChargeHud.hudPosition = m_transEntity.position;

                skillChargeHud.hudPosition.y += m_fHudHigh * hudHeightRatio;
                Vector2 screenPoint =
                    (LSSingleton<CameraManager>.Instance as CCameraManager).WorldToScreenPoint(
                        ref skillChargeHud.hudPosition, true);
                if (parentCanvas == null)
                    parentCanvas = UguiHudContainer.transform.parent.GetComponent<Canvas>();
                var uiCamera = parentCanvas.worldCamera;
                Vector2 localPos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(UguiHudContainer, screenPoint,
                    uiCamera, out localPos);
                skillChargeHud.m_transform.localPosition = new Vector3(localPos.x, localPos.y, 0);
            }
        }

        public override void Destroy()
        {
            Global.Messenger.RemoveListener<G2CBattleChatNtf>((DgMsgID)DMsgID.OnShowQuickMessage,
                OnShowQuickMessage);
            Global.Messenger.RemoveListener<int>((DgMsgID)DMsgID.OnGetPickItem, OnGetPickItem);
            AssetManager.UnloadAndRemoveUsedAsset(this);
            // Each object is despawned under the key it was spawned with in the load callbacks.
            PoolManager.Instance().Despawn(hudId, uguiHud, PoolNames.lsVisual);
            PoolManager.Instance().Despawn(chargeHudId, chargeHud, PoolNames.lsVisual);
            PoolManager.Instance().Despawn(magicHudId, magicHud, PoolNames.lsVisual);
            if (battleSelectMagicHud != null)
            {
                battleSelectMagicHud = null;
            }

            if (skillChargeHud != null)
            {
                skillChargeHud = null;
            }
        }

        public override void SetRender(bool bRender)
        {
            // HUDs of watched entities that are not the local player are always hidden, whatever
            // is requested.
            if (Parent.IsWatchEntity && !Parent.IsLocalPlayer)
            {
                CheckRender(false);
            }
            else
                CheckRender(bRender);
        }

        private void CheckRender(bool bRender)
        {
            if (uguiHud != null)
            {
                // Hiding the HUD also closes the magic wheel; showing does not reopen it.
                if (battleSelectMagicHud != null && bRender == false)
                {
                    battleSelectMagicHud.Hide();
                }

                // Visibility goes through the canvas group, so the object stays active and keeps
                // its children's state.
                uguiHudCanvasGroup.SetVisible(bRender);
            }
        }

        /// <summary>
        /// Reports the object's active flag, not the canvas-group visibility that SetRender
        /// changes.
        /// </summary>
        public bool IsRender()
        {
            if (uguiHud != null)
            {
                return uguiHud.gameObject.activeSelf;
            }

            return false;
        }

        public override void SetHpSliderVisible(bool bHpSliderVisible)
        {
            // Only a hide request matters, and only for entities with a health bar: the bar is
            // refilled, made transparent and the fade timer stopped.
            if (bHpSliderVisible)
                return;
            if (!m_bHpUse)
                return;
            m_fAlpha = 0;
            // Timer is set to its limit with the flag cleared, so no fade runs until SetHpValue
            // restarts it.
            m_fCurTime = m_fMaxTime;
            m_bTakeTime = false;
            if (bloodSlider != null)
            {
                bloodSlider.value = 1;
                canvasGroup.alpha = m_fAlpha;
            }
        }

        public override void SetHpValue(float fValue)
        {
            // Each hit shows the bar at full opacity and restarts the hold timer that
            // OnVisualUpdate counts before fading.
            if (m_bHpUse)
            {
                bloodSlider.value = fValue;
                m_fAlpha = 1.0f;
                canvasGroup.alpha = m_fAlpha;
                m_fCurTime = 0;
                m_bTakeTime = true;
            }
        }

        public override void SetMpValue(float fValue)
        {
        }

        public override void SetAngerValue(float fValue)
        {
        }

        /// <summary>
        /// Registered as the designation tween's finish callback, so the icon is hidden when the
        /// tween ends.
        /// </summary>
        void closedDesignationIconShow()
        {
            designationIcon.gameObject.SetActive(false);
        }

        public override void SetDesignation(bool bGet, string atlas, string iconName)
        {
            // A missing flag, atlas or icon name hides the designation icon.
            if (!bGet || string.IsNullOrEmpty(atlas) || string.IsNullOrEmpty(iconName))
            {
                designationIcon.gameObject.SetActive(false);
            }
            else
            {
                designationIcon.gameObject.SetActive(true);
                uguiBase.SetSprite(designationIcon, atlas, iconName);
                // Icon stays visible only until this tween finishes, when
                // closedDesignationIconShow hides it.
                designationIcon.GetComponent<UETweenScale>().OpenTween();
            }
        }

        public override void SetName(string strName)
        {
            // Clears the effect counter before the name changes.
            RestMsgItem();
            ResetEffectNumberCounter();
            // Characters in gold-rush battles never show a name; NPCs and other characters get the
            // parsed name; everything else is hidden.
            if (Parent.IsCharacter && game.BattleSeedData.type == (int)BattleType.BattleType_GoldRush)
            {
                m_transName.Visible(false);
            }
            else if (Parent.IsNpc || Parent.IsCharacter)
            {
                m_labName.text = ParseConcatName(strName);
                m_transName.Visible();
            }
            else
            {
                m_transName.Visible(false);
            }

            // Mark is refreshed on every name change so it follows team mode and the local-player
            // check.
            SetPlayerMark();
        }


        /// <summary>
        /// Adjusts the display name by mode: PVR appends a server tag from the player GUID, PVP
        /// swaps in the player name for characters, otherwise the name is unchanged.
        /// </summary>
        private string ParseConcatName(string strName)
        {
            if (Parent != null && WorldManager.Instance().IsInPVR())
            {
                // Long division drops the low nine digits, then four digits are kept: GUID
                // 12345678901234 gives 12345, modulo 10000 gives 2345, so ".S2345" is appended.
                strName += $".S{((Parent.PlayerGUID / 1000000000) % 10000).ToString()}";
            }
            else if (Parent != null && WorldManager.Instance().IsInPVP())
            {
                if (!string.IsNullOrEmpty(Parent.PlayerName) && Parent.IsCharacter)
                {
                    strName = Parent.PlayerName;
                }
            }

            return strName;
        }

        public override void SetNameColor(LColor color)
        {
            if (m_labName != null)
            {
                m_labName.color = color.ToColor();
            }
        }

        void CreateMagicSelectHud()
        {
            // Only characters get a magic wheel, so battleSelectMagicHud stays null for others.
            if (!Parent.IsCharacter) return;
            AssetManager.globalAssetManager.LoadAssetObject(magicHudId, (str, obj) =>
            {
                // A failed load leaves the wheel null; Update and UpdateHudPositon skip it, while
                // the message handlers expect it to exist.
                if (obj == null) return;
                AssetManager.AddToUsedAssets(this, str);
                magicHud = PoolManager.Instance().Spawn(magicHudId, obj, new Vector3(1000, 0, 0),
                    PoolNames.lsVisual, true, UguiHudContainer.transform);
                battleSelectMagicHud =
                    new BattleSelectMagicHud(magicHud.transform, Parent, game, uguiBase);
            });
        }

        private void CreateChargeSkillHud()
        {
            AssetManager.globalAssetManager.LoadAssetObject(chargeHudId, (str, obj) =>
            {
                if (obj == null) return;
                AssetManager.AddToUsedAssets(this, str);
                chargeHud = PoolManager.Instance().Spawn(chargeHudId, obj, new Vector3(1000, 0, 0),
                    PoolNames.lsVisual, true, UguiHudContainer.transform);
                skillChargeHud = new SkillChargeHud(chargeHud.transform, Parent, game);
            });
        }

        void CreateHud(EntityTplData data)
        {
            // An existing pool spawns synchronously without loading; otherwise the asset loads
            // first and the pool is fed the loaded prefab.
            if (PoolManager.Instance().IsExistPrefabPool(PoolNames.lsVisual, hudId))
            {
                uguiHud = PoolManager.Instance().Spawn(hudId, new Vector3(1000, 0, 0), PoolNames.lsVisual,
                    UguiHudContainer.transform);
                OnUguiHudLoaded();
            }
            else
                AssetManager.globalAssetManager.LoadAssetObject(hudId, (str, obj) =>
                {
                    if (obj == null) return;
                    AssetManager.AddToUsedAssets(this, str);
                    uguiHud = PoolManager.Instance().Spawn(hudId, obj, new Vector3(1000, 0, 0),
                        PoolNames.lsVisual, true, UguiHudContainer.transform);
                    OnUguiHudLoaded();
                });
        }

        void OnUguiHudLoaded()
        {
            // Logs and leaves every widget field null when no object was spawned.
            if (uguiHud == null)
            {
                LSLog.LogError("Battle hud asset is null");
            }
            else
            {
                uguiHudCanvasGroup = uguiHud.GetComponent<CanvasGroup>();
                protectSlider = uguiHud.transform.Find("baohu").GetComponent<Slider>();
                protectSlider.Visible(false);

                canvasGroup = uguiHud.transform.Find("blood").GetComponent<CanvasGroup>();
                canvasGroup.Visible();


                bloodSliderEnemy = uguiHud.transform.Find("blood/enemy").GetComponent<Slider>();
                bloodSliderFriend = uguiHud.transform.Find("blood/friend").GetComponent<Slider>();

                // Camp match with the local player picks the friend slider; the other slider is
                // hidden and never used.
                if (game.BattleSeedData.lsLocalPlayerSeedData.camp == Parent.Camp)
                {
                    bloodSlider = bloodSliderFriend;
                    bloodSliderEnemy.Visible(false);
                }
                else
                {
                    bloodSlider = bloodSliderEnemy;
                    bloodSliderFriend.Visible(false);
                }

                bloodSlider.value = 1;
                // Non-boss monsters and summons use a bar that starts transparent until damaged;
                // characters use an always-opaque bar only in the listed battle types; bosses and
                // other kinds get none.
                if (Parent.IsMonster || Parent.IsSummon)
                {
                    if (Parent.Attribute.IsBoss)
                    {
                        m_bHpUse = false;
                    }
                    else
                    {
                        canvasGroup.alpha = 0;
                        m_bHpUse = true;
                    }
                }
                else if (Parent.IsCharacter)
                {
                    if (game.BattleSeedData.type == (int)BattleType.BattleType_PVP ||
                        game.BattleSeedData.type == (int)BattleType.BattleType_PVR ||
                        game.BattleSeedData.type == (int)BattleType.BattleType_Duel ||
                        game.BattleSeedData.type == (int)BattleType.BattleType_GuildDungeon ||
                        game.BattleSeedData.type == (int)BattleType.BattleType_Moba3v3 ||
                        game.BattleSeedData.type == (int)BattleType.BattleType_GVG)
                    {
                        m_bHpUse = true;
                        canvasGroup.alpha = 1;
                    }
                    else
                    {
                        m_bHpUse = false;
                    }
                }
                else
                {
                    m_bHpUse = false;
                }

                // A slider not in use stays hidden for the life of this load.
                bloodSlider.Visible(m_bHpUse);

                uguiHud.transform.localScale = Vector3.one;

                m_transName = uguiHud.transform.Find("entity_name");
                m_transName.Visible(false);
                m_transName.localScale = Vector3.one;

                m_labName = uguiHud.transform.Find("entity_name/Label").GetComponent<TextMeshProUGUI>();
                m_labName.transform.localScale = Vector3.one;

                m_sprMark = uguiHud.transform.Find("entity_name/1p").GetComponent<UEImage>();
                designationIcon = uguiHud.transform.Find("entity_name/designation").GetComponent<UEImage>();
                // Ties the tween finish to hiding the icon, so SetDesignation shows it only
                // briefly.
                designationIcon.GetComponent<UETweenScale>().AddOnFinished(closedDesignationIconShow);
                m_sprMarkObj = m_sprMark.gameObject;

                m_Cursor = uguiHud.transform.Find("guangbiao").gameObject;
                var cursorlabelTransform = uguiHud.transform.Find("guangbiao/Label");

                // Cursor label is optional in the prefab; without it only the cursor object is
                // toggled.
                if (cursorlabelTransform != null)
                {
                    m_CursorLabel = cursorlabelTransform.GetComponent<TextMeshProUGUI>();

                    SetCursorLabel();
                }

                SetCursorVisible(false);

                m_fiveElements = uguiHud.transform.Find("wuxing/icon").GetComponent<UEImage>();
                m_effNumCounter = new UIHudEffectNumberCounter(uguiHud.transform.Find("buff_effectCounter"));

                // Runs after every widget lookup above, since InitName, SetNameColor and the rest
                // read those fields; UpdateHudPositon places the HUD at once instead of waiting a
                // frame.
                InitName();
                SetNameColor(m_cTplData.NameColor);
                CreateBuffList();
                InitFiveElements();
                uguiHud.Visible();
                UpdateHudPositon();
            }
        }

        /// <summary>
        /// Builds the fixed head buff slots from the prefab, each initialised and hidden before
        /// use.
        /// </summary>
        void CreateBuffList()
        {
            lst_buffBoxHead = new List<BuffBoxHeadItem>();

            m_buffObj = uguiHud.transform.Find("buff").gameObject;
            for (var i = 0; i < HeadBuffNum; i++)
            {
                var item = new BuffBoxHeadItem();
                var buffTran =
                    uguiHud.transform.Find("buff/layout/buff0" + (i + 1));
                var go = buffTran.gameObject;
                item.Init(go);
                lst_buffBoxHead.Add(item);
                item.Hide();
            }
        }

        private void CreateChatItem()
        {
        }
        
        /// <summary>
        /// Characters with a player name get that name and their designation; static entities
        /// without one show their template description; all others hide the name.
        /// </summary>
        protected override void InitName()
        {
            if (!string.IsNullOrEmpty(Parent.PlayerName))
            {

                if (Parent.IsCharacter)
                {
                    string strName = Parent.PlayerName;
                    SetName(strName);
                    if (Parent != null)
                    {
                        string strBg;
                        string strIcon;
                        bool bGet = GameModel.ModelLayer.Instance.playerModel.m_MasterModel.GetMasterDesignation(Parent.DesignationID, out strIcon, out strBg);
                        SetDesignation(bGet, strIcon, strBg);
                    }
                }
                else
                {
                    m_transName.Visible(false);
                }
            }
            else
            {
                // Static entities show the localised template description and never a designation.
                if (Parent.Kind == (int) EntityKind.EntityKind_StaticEntity)
                {
                    SetName(DataLayer.Instance.languageData.GetLanguageText(m_cTplData.strDescription));
                    SetDesignation(false, "", "");
                }
                else
                    m_transName.Visible(false);
            }

            RestMsgItem();
            ResetEffectNumberCounter();
        }

        /// <summary>
        /// Does nothing while the icon or template is missing.
        /// </summary>
        protected virtual void InitFiveElements()
        {
            if (m_fiveElements == null || m_cTplData == null) return;
            if (Parent != null)
            {
                m_fiveElements.transform.parent.gameObject.Visible(false);
            }
            else
            {
                m_fiveElements.transform.parent.gameObject.Visible();
                Extension.SetFiveElements(m_fiveElements, uguiBase, (FiveElements) m_cTplData.nFiveElements);
            }
        }

        /// <summary>
        /// Uniform scale on the whole name block, including the mark and designation under it.
        /// </summary>
        public override void SetNameScale(float scale)
        {
            m_transName.localScale = new Vector3(scale, scale, scale);
        }

        public override void SetUse(bool bUseName, bool bUseHp, bool bUseTitle, string bloodName = null,
            bool alwaysShowBlood = false, bool bUseMp = false,
            bool bUseAnger = false)
        {
            // Monsters always have their name forced off, whatever the caller requests.
            if (Parent.IsMonster)
            {
                bUseName = false;
                bUseHp = false;
                bUseTitle = false;
                alwaysShowBlood = false;
            }


            m_bNameUse = bUseName;
            // Only the name label follows bUseName; the flag is also checked by OnChangeName.
            m_labName.Visible(bUseName, false);
            RestMsgItem();
        }

        public override void ShowBuffView(string buffDes, int timeDown, int curTimeDown, int buffPriority)
        {
        }

        /// <summary>
        /// Three passes over the slots: count active slots holding a buff, refresh the slot already
        /// showing the same buff id, otherwise fill the first inactive empty slot; when all slots
        /// are active the buff is not shown.
        /// </summary>
        public override void ShowHeadBuffView(LSBuffInstanceData buffInstance)
        {
            if (!m_buffObj.activeSelf)
            {
                m_buffObj.SetActive(true);
            }

            int buffShowCount = 0;
            for (int i = 0; i < lst_buffBoxHead.Count; i++)
            {
                if (!lst_buffBoxHead[i].go_item.activeSelf)
                    continue;
                if (lst_buffBoxHead[i].curBuff != null)
                {
                    buffShowCount++;
                }
            }

            if (buffShowCount > HeadBuffNum)
            {
                return;
            }

            bool isShow = false;
            for (int i = 0; i < lst_buffBoxHead.Count; i++)
            {
                if (!lst_buffBoxHead[i].go_item.activeSelf)
                    continue;
                if (lst_buffBoxHead[i].curBuff != null)
                {
                    // Same buff id refreshes the slot in place, so a buff never takes two slots.
                    if (lst_buffBoxHead[i].curBuff.buffId == buffInstance.buffId)
                    {
                        lst_buffBoxHead[i].Show(buffInstance);
                        isShow = true;

                        break;
                    }
                }
            }

            if (isShow)
            {
                return;
            }

            // First free slot in list order is used, so new buffs fill from buff01 onward.
            for (int i = 0; i < lst_buffBoxHead.Count; i++)
            {
                if (lst_buffBoxHead[i].go_item.activeSelf)
                    continue;
                if (lst_buffBoxHead[i].curBuff == null)
                {
                    lst_buffBoxHead[i].Show(buffInstance);
                    break;
                }
            }
        }

        public override void HideBuffView(string buffDes = "")
        {
            // A non-empty description only clears the remembered name when it matches it.
            if (m_lastBuffName != string.Empty && buffDes != "")
            {
                if (m_lastBuffName != buffDes)
                {
                    return;
                }
            }

            m_lastBuffName = string.Empty;
        }

        /// <summary>
        /// Every active slot holding the given buff id is hidden; the default 0 matches only buffs
        /// with id 0.
        /// </summary>
        public override void HideHeadBuffView(int buffID = 0)
        {
            for (int i = 0; i < lst_buffBoxHead.Count; i++)
            {
                if (!lst_buffBoxHead[i].go_item.activeSelf)
                    continue;
                if (lst_buffBoxHead[i].curBuff != null)
                {
                    if (lst_buffBoxHead[i].curBuff.buffId == buffID)
                    {
                        lst_buffBoxHead[i].Hide();
                    }
                }
            }
        }

        public override void HideSliAnger()
        {
        }

        public override void OnChangeName(string obj)
        {
            // Renames only while the name is enabled through SetUse.
            if (m_bNameUse)
            {
                SetName(obj);
            }
        }

        public void OnChangeAvatar()
        {
            // After an avatar swap the HUD must follow the new main object, otherwise it keeps
            // tracking the old transform.
            m_transEntity = (Parent.Visual.MainObj as GameObject).transform;
            SetDoEventReturnFlag(false);
        }

        void OnShowQuickMessage(G2CBattleChatNtf ntf)
        {
            // Only chat from this entity's player GUID, captured in PreloadPostInit, is shown.
            if (ntf != null && ntf.user_id == m_nPlayerGuid)
            {
                ShowMessage(ntf.words);
            }
        }

        void RestMsgItem()
        {
        }

        private void ResetEffectNumberCounter()
        {
            // Hides the counter; its value is left unchanged.
            if (m_effNumCounter != null)
            {
                m_effNumCounter.Show(false);
            }
        }

        void ShowMessage(string msg)
        {
        }

        public void SetPlayerMark()
        {
            // In team mode characters show a mark: the local player's entity gets the 1p sprite,
            // other players the 2p sprite; outside team mode the mark is hidden.
            if (WorldManager.Instance().IsTeam && Parent.IsCharacter)
            {
                m_sprMarkObj.Visible();
                string sprName = string.Empty;
                if (Parent.IsLocalPlayer)
                {
                    //自己
                    sprName = "biaoqian_1p_big";
                }
                else
                {
                    //别人
                    sprName = "biaoqian_2p_big";
                }

                uguiBase.SetSprite(m_sprMark, "ugui_westernjourney_atlas", sprName);
            }
            else
            {
                m_sprMarkObj.Visible(false);
            }
        }

        void SetCursorLabel()
        {
            //本地玩家需要区分自己是第几个玩家
            if (Parent.IsLocalPlayer)
            {
                // Renames the label's GameObject, not its text: PosIndex 2 gives the name "2p".
                // Other players' labels are left as in the prefab.
                m_CursorLabel.name = $"{Parent.PosIndex}p";
            }
        }

        public override void SetCursorVisible(bool state)
        {
            m_Cursor.Visible(state);
        }

        public override void OpenPlayerMark(string spriteName)
        {
            m_sprMarkObj.Visible();
            uguiBase.SetSprite(m_sprMark, hudAtlas, spriteName);
        }

        public override void ShowMoba3v3Post(int exp, int level, int next_exp)
        {
        }

        /// <summary>
        /// Zero or negative values hide the counter, but the value is still passed on.
        /// </summary>
        public override void SetEffectNumCounter(int value)
        {
            if (m_effNumCounter != null)
            {
                ShowEffectNumCounter(value > 0);
                m_effNumCounter.SetValue(value);
            }
        }

        public override void ShowEffectNumCounter(bool open)
        {
            if (m_effNumCounter != null)
            {
                m_effNumCounter.Show(open);
            }
        }

        void OnChangeFiveElement(int fiveEle)
        {
            // -1 restores the template's element through InitFiveElements; other values are cast
            // to FiveElements.
            if (fiveEle == -1)
            {
                InitFiveElements();
            }
            else
            {
                if (m_fiveElements == null || m_cTplData == null) return;
                if (Parent != null)
                {
                    m_fiveElements.transform.parent.gameObject.Visible(false);
                }
                else
                {
                    m_fiveElements.transform.parent.gameObject.Visible();
                    Extension.SetFiveElements(m_fiveElements, uguiBase, (FiveElements) fiveEle);
                }
            }
        }

        /// <summary>
        /// True opens the wheel and false turns it; both only when the current sub-state allows
        /// magic control, and both expect the wheel to be created.
        /// </summary>
        void OnChangeMagicSelect(bool isStart)
        {
            if (isStart)
            {
                // 只有IDLE状态可以Open
                if (PlayerBattleCopyItemDynaData.CanControlMagicState(Parent.Behavior.StateMain.CurSubState.StateID))
                {
                    battleSelectMagicHud.OnShowMagic();
                }
            }
            else
            {
                if (PlayerBattleCopyItemDynaData.CanControlMagicState(Parent.Behavior.StateMain.CurSubState.StateID))
                {
                    battleSelectMagicHud.OnTurnMagic();
                }
            }
        }

        void OnMagicEquip()
        {
            // Sets the magic wheel icon back to its idle state.
            battleSelectMagicHud.OnHideMagic(); // 把法术轮图标改为Idle状态
        }

        void OnMagicUse()
        {
            battleSelectMagicHud.Refresh();
        }

        void OnChangeHero()
        {
            battleSelectMagicHud.Refresh();
        }

        public override void SetHudActive(bool active)
        {
            // Calls SetCustomActive only when the state actually changes.
            if (uguiHud.GetCustomActive() != active)
            {
                uguiHud.SetCustomActive(active);
            }
        }

        void OnChargeSkillHudChange(bool isShow, SkillChargeData skillChargeData, float barValue)
        {
            if (isShow)
            {
                // Expects the charge HUD load to have finished; the bar value goes straight to
                // Show.
                skillChargeHud.Show(skillChargeData, barValue);
            }
            else
                skillChargeHud.Hide();
        }

        void OnChargeSkillBreakConditionChange(int BreakConditionParam)
        {
            skillChargeHud.OnChargeSkillBreakConditionChange(BreakConditionParam);
        }

        public override void OnSomeoneInMe(LSEntity objEntity)
        {
            if (objEntity == null)
            {
                return;
            }

            // The list keeps each entity once; duplicate entries and null are ignored.
            if (m_CheckEntityList.Contains(objEntity))
            {
                return;
            }

            m_CheckEntityList.Add(objEntity);

            if (objEntity.IsLocalPlayer)
            {
            }
        }

        public override void OnSomeoneOutMe(LSEntity objEntity)
        {
            if (objEntity == null)
            {
                return;
            }

            // Entities never added are ignored, so an exit without a matching entry does nothing.
            if (!m_CheckEntityList.Contains(objEntity))
            {
                return;
            }

            m_CheckEntityList.Remove(objEntity);

            if (objEntity.IsLocalPlayer)
            {
            }
        }

        void OnGetPickItem(int itemId)
        {
            // Only the local player's entity inside a current copy reaches the copy-type check.
            if (!Parent.IsLocalPlayer)
                return;
            if (game.CurCopy == null)
                return;
            if (game.CurCopy.GetCopyType() != CopyAndSceneType.PvpEquip)
            {
            }
        }

        /// <summary>
        /// Fade state for the health bar: the flag runs the timer, m_fCurTime counts up to
        /// m_fMaxTime seconds, then m_fAlpha falls to 0.
        /// </summary>
        private bool m_bTakeTime = false;
        private float m_fAlpha = 0;
        private float m_fMaxTime = 2;
        private float m_fCurTime = 0;
        /// <summary>
        /// Entities reported inside by OnSomeoneInMe and not yet removed by OnSomeoneOutMe.
        /// </summary>
        private List<LSEntity> m_CheckEntityList = new List<LSEntity>(4);

        /// <summary>
        /// Offline fights and prefabs without a protect slider skip this.
        /// </summary>
        public override void OnProtectPointChange(int point)
        {
            // 离线战斗不用显示
            if (game.m_bIsOfflinePk)
                return;
            if (protectSlider == null)
                return;
            // Zero hides the slider, but its value is still updated below.
            if (point == 0)
            {
                protectSlider.Visible(false);
            }
            else
            {
                protectSlider.Visible();
            }

            var templateData = DataLayer.Instance.entityTempData.GetEntityTempByID(Parent.TemplateID);
            var maxPointNum = templateData.nMaxProtectPoint;
            // Slider shows the missing part: 3 points of 10 give 1 - 0.3 = 0.7; 0 points give 1.
            protectSlider.value = 1 - point / (float) maxPointNum;
        }

        /// <summary>
        /// Buff icon wrapper holding an id, a count label and a sprite; it is toggled through its
        /// parent object and hides only for the id it currently shows.
        /// </summary>
        private class BuffIcon
        {
            private int buffid;
            private HDLabel labBuffCount;
            private UISprite sprIcon;
            private Transform parent;

            public BuffIcon(Transform parent)
            {
                buffid = 0;
                this.parent = parent;
                labBuffCount = parent.Find("3v3_kuangbao_cengshu").GetComponent<HDLabel>();
                sprIcon = parent.Find("3v3_kuangbao").GetComponent<UISprite>();
            }

            public void Show(int buffid, int buffAddCount, string icon)
            {
                parent.gameObject.SetCustomActive(true);
                this.buffid = buffid;
                // Label text is built by AppendString from "X" and the stack count.
                labBuffCount.text =
                    labBuffCount.AppendString("X", buffAddCount.ToString());
                sprIcon.spriteName = icon;
            }

            public void Hide(int buffid = 0)
            {
                // Hides only when the id matches the shown one, so a stale hide for another buff
                // leaves the icon up.
                if (this.buffid == buffid)
                {
                    parent.gameObject.SetCustomActive(false);
                }
            }
        }

        #endregion
    }
}
