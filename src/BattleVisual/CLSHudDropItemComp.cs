/*
 * Shows a screen-space HUD over a dropped battle item, with a name label, a picker mark and a
 * can-pick indicator, built from a pooled UGUI prefab. Init and InitOnGetFromPool read the item
 * data and the template's HUD height. PreloadPostInit then builds the HUD and sets its mark. On
 * each late update the entity's world position, raised by that height, is projected into the HUD
 * container. ResetOnRecycleByPool and Destroy hand the HUD back to the pool, and ClearData resets
 * the per-item state so a pooled instance can serve another item.
 */
using JalreRia;
using BattleLogic;
using UnityEngine;
using System.Collections.Generic;
using Framework;
using TMPro;
using UEGUI;
using Object = System.Object;

namespace BattleVisual
{
	public class CLSHudDropItemComp : AbstractVisual.LSHudDropItemComp
	{
        /// <summary>
        /// Item data taken from objInfo.itemData; when it is null, PreloadPostInit skips building
        /// the HUD.
        /// </summary>
        private GameData.BattleCopyItem dataItem;
        private GameData.ObjInfo objInfo;
        private GameData.EntityTplData m_cTplData = null;
		private Transform m_transEntity = null;
		/// <summary>
		/// Vertical offset in world units added to the entity position before projecting; it comes
		/// from the template's fHudHigh and goes back to 1 after ClearData.
		/// </summary>
		private float m_fHudHigh = 1.0f;
		/// <summary>
		/// Entities tested by CheckEntityIsInArea; emptied on attach, on detach and in ClearData.
		/// </summary>
		private List<LSEntity> m_CheckEntityList = new List<LSEntity>(4);
        private Vector3 m_vecCurPos = Vector3.zero;
        private JalreRia.UGUIBase uguiBase;
        const string hudAtlas = "ugui_battle_atlas";

        #region Item hud控件
        
        /// <summary>
        /// Never true in this class: it starts false and PreloadPostInit and ClearData both set it
        /// false, so InitName hides the label.
        /// </summary>
        private bool useName = false;
        private GameObject nameRoot = null;
        private TextMeshProUGUI labName = null;
        private GameObject canPickObj = null;
        private UEImage m_sprMark = null;
        private GameObject m_sprMarkObj = null;
		private GameObject uguiHud = null;
		private RectTransform UguiHudContainer;
        #endregion
        public override void Init(LSGame game, System.Object obj)
        {
            base.Init(game, obj);
            uguiBase = new JalreRia.UGUIBase();
            InitData(obj);
		}
        
        private void InitData(Object obj)
        {
            if (obj == null)
                return;
            objInfo = obj as GameData.ObjInfo;
            dataItem = objInfo.itemData as GameData.BattleCopyItem;
            // Template looked up by the parent's TemplateID; only its HUD height is kept from it.
            m_cTplData = GameData.DataLayer.Instance.entityTempData.GetEntityTempByID(Parent.TemplateID);
            m_fHudHigh = m_cTplData.fHudHigh;
        }

        private void ClearData()
        {
            dataItem = null;
            objInfo = null;
            m_cTplData = null;
            m_CheckEntityList.Clear();
			m_transEntity = null;
            m_fHudHigh = 1.0f;
            m_vecCurPos = Vector3.zero;
            useName = false;
            nameRoot = null;
            labName = null;
            canPickObj = null;
        }

        // 从对象池出来调用
        public override void InitOnGetFromPool(Object param)
        {
            InitData(param);
        }

        // 放到对象池前的清理工作
        public override void ResetOnRecycleByPool()
        {
            // Returns the HUD to the pool under the same asset id CreateHud spawned it with, then
            // nulls the field so SetRender and UpdateHudPositon stop touching it.
            string itemHudAsset = "RUP_UguiItemHud";
            JalreRia.PoolManager.Instance().Despawn(itemHudAsset, uguiHud, JalreRia.PoolNames.lsVisual, false);
            uguiHud = null;

            ClearData();
        }

        public override void AttachToWorld()
        {
            base.AttachToWorld();
            // Subscribing here and removing the handler in DetachFromWorld ties the position
            // update to the item being in the world; without the removal the framework would keep
            // calling a detached or recycled component.
            Parent.game.lsFramework.OnVisualLateUpdate += OnVisualLateUpdate;
            m_CheckEntityList.Clear();
        }

        public override void DetachFromWorld()
        {
            base.DetachFromWorld();
            Parent.game.lsFramework.OnVisualLateUpdate -= OnVisualLateUpdate;
            m_CheckEntityList.Clear();
        }
        
        public override void PreloadPostInit()
        {
            base.PreloadPostInit();
            
            // With no item data there is no HUD, mark or render change.
            if (dataItem == null)
            {
                return;
            }
            
            // Cached for UpdateHudPositon, which does nothing while this is null.
            m_transEntity = (Parent.Visual.MainObj as GameObject).transform;
			UguiHudContainer = JalreRia.UISystem.UguiHudContainer.GetComponent<RectTransform>();
            useName = false;

            // InitName and the mark lines below read fields that the CreateHud load callback
            // assigns, so that callback has to run before they do.
            CreateHud();

            InitName();

            m_sprMarkObj.Visible(dataItem.nPicker > 0);
            
            // Example: nPicker 2 with the local player's PosIndex also 2 gives sprite "2p", and
            // any other PosIndex gives "2p_lan". A value of zero or less hides the mark and leaves
            // its sprite unchanged.
            if (dataItem.nPicker > 0)
            {
                string markSprName = string.Empty;
                if (Parent.EntityWorld.EntitySelf.PosIndex == dataItem.nPicker)
                {
                    markSprName = string.Format("{0}p", dataItem.nPicker);
                }
                else
                {
                    markSprName = string.Format("{0}p_lan", dataItem.nPicker);
                }

                OpenItemPickerMark(markSprName);
            }

            SetRender(true);
        }

        #region 设置hud显示的项

        private void CreateHud()
        {
            string hudAssetId = "RUP_UguiItemHud";
            JalreRia.AssetManager.globalAssetManager.LoadAssetObject(hudAssetId,
            (str, obj) => {
                if (obj == null)
                    return;

                JalreRia.AssetManager.AddToUsedAssets(this, str);
                // Spawned under the HUD container; UpdateHudPositon replaces the start position
                // once the entity transform and main camera exist.
                uguiHud = JalreRia.PoolManager.Instance().Spawn(hudAssetId, obj, new Vector3(1000, 0, 0), JalreRia.PoolNames.lsVisual, true, UguiHudContainer.transform);
                uguiHud.name = "daoju_hud_" + dataItem.m_strName;
                uguiHud.transform.localEulerAngles = Vector3.zero;
                uguiHud.transform.localScale = Vector3.one;

                nameRoot = uguiHud.transform.Find("daoju_Name").gameObject;
                nameRoot.Visible(false);
                labName = uguiHud.transform.Find("daoju_Name/Label").GetComponent<TextMeshProUGUI>();
                labName.transform.localScale = Vector3.one;
                labName.Visible(true);
                canPickObj = uguiHud.transform.Find("daoju_Zhuaqu").gameObject;
				m_sprMark = uguiHud.transform.Find("1p").GetComponent<UEGUI.UEImage>();
                m_sprMarkObj = m_sprMark.gameObject;
                canPickObj.SetActiveByMoving(false);
            });
        }

        protected override void InitName()
        {
            if (!useName)
            {
                nameRoot.Visible(false);
                return;
            }
            
            nameRoot.Visible(true);
            
            // The label is built from the quality's font colour, the item name, an 'X' and the
            // count.
            string strValue = languagedata.AppendString(
                GameData.FWFontStyle.FontColors[dataItem.m_nQuality],
                dataItem.m_strName,
                'X',
                dataItem.count
            );
            
            labName.text = strValue;
        }

        public void OpenItemPickerMark(string spriteName)
        {
            uguiBase.SetSprite(m_sprMark, hudAtlas, spriteName, false);
        }

        public override void OnSomeoneInMe(LSEntity objEntity)
        {
            if (objEntity == null) { return; }
        }

        public override void OnSomeoneOutMe(LSEntity objEntity)
        {
            if (objEntity == null) { return; }
        }

        public override void CheckCanPickShow(bool display)
        {
            canPickObj.SetActiveByMoving(display);
        }
        
#endregion

        public override void SetRender(bool bRender)
        {
            if (uguiHud != null)
            {
                // Only toggles when the state differs, and does nothing before the HUD has been
                // spawned.
                if (uguiHud.activeSelf != bRender)
                {
                    uguiHud.SetActiveByMoving(bRender);
                }
            }
        }

        public override void Update()
        {
            base.Update();
        }

        public bool CheckEntityIsInArea()
        {
            bool bIn = false;

            // Returns true only when every listed entity lies inside DropedArea, and an empty list
            // gives false. Each entity's x and z are tested against the area's X and Y bounds, all
            // inclusive.
            if (m_CheckEntityList.Count > 0)
            {
                for (int i = 0; i < m_CheckEntityList.Count; ++i)
                {
                    long posX = m_CheckEntityList[i].Transform.Pos.x;
                    long posY = m_CheckEntityList[i].Transform.Pos.z;
                    GameData.Matrix2x2 range = Parent.Attribute.DropedArea;

                    if (posX >= range.MinX && posX <= range.MaxX && posY >= range.MinY && posY <= range.MaxY)
                    {
                        bIn = true;
                    }
                    else
                    {
                        // The first entity outside the area is reported through OnSomeoneOutMe and
                        // ends the scan, so later entities are not checked.
                        OnSomeoneOutMe(m_CheckEntityList[i]);
                        bIn = false;
                        break;
                    }
                }
            }

            return bIn;
        }

        public override void Destroy()
        {
            // Unlike ResetOnRecycleByPool, this also releases the assets registered for this
            // component and calls DestroyPool for the HUD asset id.
            JalreRia.AssetManager.UnloadAndRemoveUsedAsset(this);
            string itemHudAsset = "RUP_UguiItemHud";
            uguiHud.Visible(false);
            JalreRia.PoolManager.Instance().Despawn(itemHudAsset, uguiHud, JalreRia.PoolNames.lsVisual, false);
            JalreRia.AssetManager.globalAssetManager.DestroyPool(itemHudAsset);
            uguiHud = null;
            uguiBase.OnDestroy();
            ClearData();
        }

        public override void LateUpdate()
        {
            base.LateUpdate();

			// Runs both from this LateUpdate and from the framework's OnVisualLateUpdate event, so
			// the HUD follows the entity through either path.
			UpdateHudPositon();
        }

        public void OnVisualLateUpdate()
        {
		    UpdateHudPositon();
        }
        
        GameData.LanguageData languagedata
        {
            get { return GameData.DataLayer.Instance.languageData; }
        }
        
        private void UpdateHudPositon()
        {
            // Skips the frame when the HUD, the entity transform or the main camera is missing.
            if (uguiHud != null && m_transEntity != null && Camera.main != null)
            {
                m_vecCurPos = m_transEntity.position;
                // Example: an entity at y 0 with fHudHigh 1.5 is projected from y 1.5, which
                // places the HUD above it.
                m_vecCurPos.y += m_fHudHigh;

                Vector2 screenPos = (LSSingleton<CameraManager>.Instance as CCameraManager).WorldToScreenPoint(ref m_vecCurPos);

                // Converting into the container's local space needs the camera of the canvas that
                // is the container's parent.
                Camera worldCamera = UguiHudContainer.transform.parent.GetComponent<Canvas>().worldCamera;

                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(UguiHudContainer, screenPos, worldCamera, out localPoint);

                uguiHud.transform.localPosition = new Vector3(localPoint.x, localPoint.y, 0);
            }
        }
    }
}
