/*
 * Holds the logic-side state of an entity's engine body: the main transform, the load and active
 * flags, a camera flag, an update flag and the entity template read at Init. Most methods are
 * empty hooks for drawing, animation, materials, video and shape shifting; the few with bodies
 * manage the flags or read positions from Parent. Animations count as active only after both
 * SetLoadFinished(true) and SetActive(true), and Init clears both. FaceRightChange passes turns on
 * to the subscribers of OnFaceRightChangeInVisual.
 */
using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>
    /// Engine-side body of a battle entity: its main and model objects, position, facing,
    /// animation and material effects. The logic side calls the virtual methods; the engine
    /// subclass (made by the class factory) does the drawing.
    /// </summary>
    public class LSVisual : LSVisualComponent
    {
        protected object m_mainTrans;
        /// <summary>
        /// Changed only by SetLoadFinished and reset by Init; IsAniActive requires it.
        /// </summary>
        protected bool loadFinished = false;
        /// <summary>
        /// Set by SetActive and reset by Init; read by IsActive and IsAniActive.
        /// </summary>
        protected bool active = false;
        /// <summary>
        /// Read-only from outside through ActiveSetCameraTarget; only this class or a subclass can
        /// change it.
        /// </summary>
        protected bool activeSetCameraTarget = false;
        protected bool enableVisualUpdate = true;
        /// <summary>
        /// Filled by Init from Parent.TemplateID. It keeps its previous value when Init finds no
        /// Parent or no DataLayer.
        /// </summary>
        protected EntityTplData tplData = null;

        /// <summary>Root object of the entity in the scene.</summary>
        public object MainObj { get; set; }
        /// <summary>Model object under the root (may be missing).</summary>
        public object ModelObj { get; set; }
        /// <summary>Whether the entity is in a slink (stealth) render state.</summary>
        public bool IsSlink { get; set; }
        /// <summary>Whether hits show damage visuals on this entity.</summary>
        public bool EnableDamageVisual { get; set; }

        /// <summary>Raised when the visual turns to face right (true) or left.</summary>
        public event Action<bool> OnFaceRightChangeInVisual;

        /// <summary>
        /// Virtual, so a subclass can back the property with its engine object instead of the
        /// field.
        /// </summary>
        public virtual object MainTrans
        {
            get { return m_mainTrans; }
            set { m_mainTrans = value; }
        }

        public bool ActiveSetCameraTarget
        {
            get { return activeSetCameraTarget; }
        }

        public override void Init(LSGame _game, object obj = null)
        {
            base.Init(_game, obj);
            // Running Init again, for example when an entity is reused, drops both flags, so the
            // visual must be marked loaded and active again before IsAniActive returns true.
            loadFinished = false;
            active = false;
            // The template lookup is skipped without a Parent or a DataLayer instance.
            if (Parent != null && DataLayer.Instance != null)
            {
                tplData = DataLayer.Instance.entityTempData.GetEntityTempByID(Parent.TemplateID);
            }
        }

        /// <summary>Tells the listeners the visual turned; they flip their own parts.</summary>
        public void FaceRightChange(bool bFaceRight)
        {
            // The null check avoids invoking an event that has no subscribers.
            if (OnFaceRightChangeInVisual != null)
            {
                OnFaceRightChangeInVisual(bFaceRight);
            }
        }

        /// <summary>Marks the assets as loaded; from then on animations may play.</summary>
        public void SetLoadFinished(bool finished)
        {
            loadFinished = finished;
        }

        public virtual bool IsAniActive()
        {
            // Both flags are needed: loaded but not yet active, or active while still loading,
            // both give false.
            return loadFinished && active;
        }

        public virtual void CacheCartoonRenderInfo()
        {
        }

        public virtual void StartRoleShake()
        {
        }

        public virtual void PlayAnim(string aniName, float normalizedTime = 0f) { }
        public virtual void PlayCrossFade(string aniName, float normalizedTransitionDuration, float normalizedTime = 0) { }
        public virtual void SetActive(bool active)
        {
            // this. is required because the parameter has the same name as the field.
            this.active = active;
        }

        public virtual bool IsHideActionEffect()
        {
            // The base reports false, so action effects stay visible unless an override hides
            // them.
            return false;
        }

        public virtual bool IsActive()
        {
            return active;
        }

        public virtual void StartRedYellowBlink(bool isStart)
        {
        }

        public virtual void StartBeHitEffect(GameData.XplCommon.AttackPhysEffect.BeHitEffect effect)
        {
        }

        public virtual void SetZRenderQ(int renderQueue)
        {
        }

        /// <summary>
        /// Two overloads: this one takes the logic LSVector with options for an immediate or lerped
        /// move; the next takes the engine LVector3 with only the immediate option.
        /// </summary>
        public virtual void SetPos(LSVector pos, bool setPosNow = false, bool bLerpMove = false) { }
        public virtual void SetPos(LVector3 pos, bool setPosNow = false) { }
        public virtual void SetMainLogicPosObj()
        {
        }

        public virtual void SetPosDirect()
        {
        }

        public virtual void AjustRotation(object traceTarget, int rotationSpeed)
        {
        }

        public virtual void AjustRotationXAndZ(object traceTarget, int rotationSpeed)
        {
        }

        public virtual LVector3 GetU3DPos()
        {
            // Converts Parent's logic position with LSDataHelper; without a Parent it returns the
            // zero vector instead of failing.
            return Parent != null ? LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos) : LVector3.zero;
        }

        public virtual void SetScaleVisual(LSVector scale)
        {
        }

        public virtual void SetRotation(LSVector rotation)
        {
        }

        public virtual void SetAnimSpeed(int speed)
        {
        }

        public virtual void OnPreLoadOK(string strAniName)
        {
        }

        public virtual void SetRendererMaterialOutline(float outline)
        {
        }

        public virtual void PlayCollectEnergyBlink(bool isPlay)
        {
        }

        public virtual void SetRendererMaterialLineAdjustColor(LColor color)
        {
        }

        public virtual void SetRendererMaterialColor(LColor color)
        {
        }

        public virtual void SetRendererMaterialAlpha(float alpha, bool isAdd = false) { }
        public virtual void SetRendererMaterialTwinkleColor(LColor color)
        {
        }

        public virtual void SetDeathEffectShader()
        {
        }

        public virtual void SetRendererSteadyShieldColor(bool inSteady)
        {
        }

        public virtual void DoLastAlpha(float fTime)
        {
        }

        public virtual void DoParentAlpha(float fValue)
        {
        }

        public virtual void ClearAlpha()
        {
        }

        public virtual void RotateToVelDirection()
        {
        }

        public virtual void ClearSlinkState()
        {
        }

        public virtual void SetHeightClipByPos()
        {
        }

        public virtual void SetHeightClip(float _clip)
        {
        }

        public virtual bool ShapeShifting(int nTplID)
        {
            // The base refuses to shape-shift, so callers see false until a subclass handles the
            // template id.
            return false;
        }

        public virtual bool ResumeShapeShifting(int nTplID)
        {
            // Same as ShapeShifting: the base cannot undo a shift and reports false.
            return false;
        }

        public virtual void SetChildNodeActive(bool active, string nodePath)
        {
        }

        public virtual void SetLocalEulerAngles(LVector3 vec3)
        {
        }

        public virtual bool CheckVideoAsset(string strVideoAsset)
        {
            // Both video checks report false here, so video counts as unavailable and never
            // started.
            return false;
        }

        public virtual bool PlayVideoStart(string strVideoAsset)
        {
            return false;
        }

        public virtual void PlayVideoEnd()
        {
        }

        public virtual void DrawLine(List<LSVector> posList)
        {
        }

        public virtual void SetStretchParticlePath(string particlePath)
        {
        }

        public virtual void SetStretchEffectAnchor(float anchor)
        {
        }

        public virtual void SetParticleScale(int scale)
        {
        }

        public virtual void SetFresnelShaderEffect(float rim, float power, LColor color)
        {
        }

        public virtual void ShowReviveEffect()
        {
        }

        /// <summary>Draw order by depth: the entity further back (larger z) comes first.</summary>
        public virtual int CompareVisualDepthTo(LSVisual other)
        {
            // A missing side compares as equal, so such visuals get no defined order among
            // themselves.
            if (other == null || other.Parent == null || Parent == null)
            {
                return 0;
            }
            // Comparing other's z against this z reverses the usual order: with this z 2 and other
            // z 5, 5.CompareTo(2) is positive, so this sorts after other.
            return other.Parent.Transform.Pos.z.CompareTo(Parent.Transform.Pos.z);
        }
    }
}
