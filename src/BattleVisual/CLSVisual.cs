/*
 * Binds one battle entity (Parent) to a Unity GameObject and keeps that object's position, facing,
 * animation and material effects in step with the logic side. OnPreLoadOK builds the object once
 * from a cached asset and finds the model, box and animators. AttachToWorld subscribes
 * OnVisualUpdate to the framework; DetachFromWorld, Destroy and ResetOnRecycleByPool undo this so
 * the instance can go back to a pool. SetPos receives logic positions and stores a from/to pair,
 * which each rendered frame blends by how far time has advanced inside the logic frame, with extra
 * handling for predicted entities during rollback. Most effect methods walk a cached renderer
 * array, pick materials by their ShaderManager shader and write shader properties or property
 * blocks, with 10000 meaning 1.0 for scales and 1000 meaning 1.0 for animation speed.
 */
using System;
using AbstractVisual;
using BattleLogic;
using GameModel;
using GameData;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.Rendering;
using JalreRia;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace BattleVisual
{
    /// <summary>
    /// MainObj and ModelObj are typed as object by the base class and cast to GameObject
    /// throughout; ModelObj is either a named child of MainObj or MainObj itself, and BoxObj is an
    /// optional child that is hidden on load.
    /// </summary>
    public class CLSVisual : LSVisual
    {
        public Animator animator = null;    // 动画控制
        /// <summary>
        /// Animator on the optional box child, kept so SetAnimSpeed can drive box and model at the
        /// same speed and ResetBoxAniCtrl can swap its controller.
        /// </summary>
        private Animator boxAnimator = null;
        /// <summary>
        /// Last render state pushed to avatar and HUD by SetRender, which ignores a request equal
        /// to this value; AttachToWorld sets it false so the next SetRender(true) goes through.
        /// </summary>
        private bool bRenderEnable = true;

        /// <summary>
        /// Animator speed as a float, derived in SetAnimSpeed from an integer where 1000 means
        /// normal speed.
        /// </summary>
        private float animSpeed = 1f;
        /// <summary>
        /// Set from the boxed bool passed to Init or InitOnGetFromPool and cleared on recycle.
        /// </summary>
        private bool isLocalPlayer = false;

        private GameObject predictPosObj;
        private SceneCharacterSort sceneCharacterSort;
        /// <summary>
        /// Hit effect timer in Update calls: m_fHitEffectTime is the length and zero means no
        /// effect is running, m_fCurHitEffectTime counts calls since StartBeHitEffect.
        /// </summary>
        private float m_fCurHitEffectTime;
        private float m_fHitEffectTime;
        private LColor outlineColorCache;
        private LColor twinkerColorCache;
        private float outlineCache;
        private GameData.LSEffect m_BeHitEffect;
        /// <summary>
        /// Prediction bookkeeping for SetPos: the last logic position received, the last visual
        /// position produced, and the offset handed to CalPredictLerp on the next call whose logic
        /// position has not changed.
        /// </summary>
        private LSVector lastLoigcPos;
        private LSVector lastVisualPos;
        private LSVector lastDeltaPos;
        /// <summary>
        /// Path LineRenderer created lazily by DrawLine, switched with SetActive and destroyed in
        /// Destroy.
        /// </summary>
        private LineRenderer line;
        /// <summary>
        /// Particle renderer found by SetStretchParticlePath; SetParticleScale and
        /// SetStretchEffectAnchor stretch it along x.
        /// </summary>
        private ParticleSystemRenderer stretchParticle;
        private Vector3 startPos;

        public GameObject BoxObj
        {
            get;set;
        }

        /// <summary>
        /// False until the first SetPos after creation, recycle or SetPosDirect; while false
        /// OnVisualUpdate skips blending and the next SetPos snaps the object instead of starting a
        /// blend.
        /// </summary>
        private bool posInit = false;
        /// <summary>
        /// Endpoints of the current visual move; LerpPositionUpdate places the object between them
        /// according to elapsed time within the logic frame.
        /// </summary>
        private Vector3 curLerpPos = Vector3.zero;
        private Vector3 nextLerpPos = Vector3.zero;

        /// <summary>
        /// Largest elapsed time already applied since the last SetPos; a later visual update
        /// reporting less time is ignored, so the blend never steps backwards inside one frame.
        /// </summary>
        private double lasteLapseTimeLeft = 0;
        /// <summary>
        /// Length of one logic frame, the denominator of the blend rate in LerpPositionUpdate.
        /// </summary>
        private readonly double FRAME_TIME = libLockstep.Config.FRAME_TIME;
        /// <summary>
        /// Template scale in fixed point, reset to 10000 on recycle and replaced by the template's
        /// nScale when shapeshifting or resuming.
        /// </summary>
        protected int m_nScale = 10000;


        public override object MainTrans
        {
            get
            {
                if (MainObj == null)
                    return null;
                return (MainObj as GameObject).transform;
            }
        }

        public Transform BoxTrans
        {
            get
            {
                if (BoxObj == null)
                    return null;
                return BoxObj.transform;
            }
        }

        public Transform ModelTrans
        {
            get
            {
                if (ModelObj != null)
                    return (ModelObj as GameObject).transform;
                return null;
            }
        }

        public float AnimSpeed
        {
            get { return animSpeed; }
        }

        /// <summary>
        /// Model copies created by ShapeShifting; they are not pooled, so ResumeShapeShifting and
        /// Destroy destroy them from the end of the list and then clear it.
        /// </summary>
        private List<GameObject> m_objListDelTemp = new List<GameObject>();
        /// <summary>
        /// One property block reused for every renderer; callers load it with GetPropertyBlock
        /// before setting values so the renderer's other overrides are written back unchanged.
        /// </summary>
        protected MaterialPropertyBlock m_matPro = null;

        public bool IsLoadFinish()
        {
            return loadFinished;
        }

        /// <summary>
        /// Checks the same conditions PlayAnim and PlayCrossFade test before touching the animator,
        /// plus the finished load.
        /// </summary>
        public override bool IsAniActive()
        {
            if (!loadFinished)
                return false;
            if (animator == null)
                return false;
            if (!animator.gameObject.activeInHierarchy)
                return false;

            return true;
        }

        /// <summary>
        /// Recreates the property block and clears the transform cache on every init, so nothing
        /// carries over from an earlier entity.
        /// </summary>
        public override void Init(LSGame game, object obj = null)
        {
            base.Init(game, obj);

            m_matPro = new MaterialPropertyBlock();
            if (obj != null)
            {
                // The optional argument is a boxed bool marking the local player, and it also
                // decides whether the camera may target this visual; a non-bool would throw on the
                // cast.
                isLocalPlayer = (bool)obj;
                activeSetCameraTarget = isLocalPlayer;
            }

            EnableDamageVisual = true;
            inSteadyShieldRender = false;
            transCach.Clear();
        }

        public override void PostInit()
        {
            base.PostInit();
        }

        public override void PreloadPostInit()
        {
            base.PreloadPostInit();
            // Called once the object is loaded; sets the initial rotation and facing from the
            // logic transform.
            LSTransform trans = Parent.Transform;
            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Character || Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Monster)
            {
                // Characters and monsters take the logic rotation minus a fixed offset on x; every
                // other kind takes the logic rotation unchanged.
                SetRotation(trans.Rotation - new LSVector(100000, 0, 0));
            }
            else
            {
                SetRotation(trans.Rotation);
            }
            // Facing is applied after rotation so missiles that face by rotation get the final y
            // angle.
            OnFaceRight(trans.FaceRight);
        }

        /// <summary>
        /// True between PlayCollectEnergyBlink(true) and PlayCollectEnergyBlink(false);
        /// UpdateCollectEnergyBlink toggles the shader value only while it is set.
        /// </summary>
        private bool m_EnablePlayCollectEnergyBlink = false;
        /// <summary>
        /// Last alpha written by SetRendererMaterialAlpha; starting at -1 keeps the first call from
        /// being skipped as a repeat.
        /// </summary>
        private float fAlpha = -1;
        /// <summary>
        /// Maps a renderer GameObject name to the original x of _LightDirection (stored in x) and
        /// of _LightDirection2 (stored in y) for ModelUseShader materials, so facing changes write
        /// plus or minus a fixed base instead of negating repeatedly.
        /// </summary>
        private Dictionary<string, Vector2> lightDirection = new Dictionary<string, Vector2>();
        /// <summary>
        /// Maps a renderer GameObject name to the outline thickness found when caching, used by
        /// SetRendererMaterialOutline(0) to restore it.
        /// </summary>
        private Dictionary<string, float> outLineWidth = new Dictionary<string, float>();
        /// <summary>
        /// Set while the steady shield look is on; SetRendererMaterialTwinkleColor then only stores
        /// non-zero-alpha colors instead of applying them.
        /// </summary>
        private bool inSteadyShieldRender = false;
        /// <summary>
        /// Name-to-Transform lookup filled through CachTransform or replaced through
        /// SetCachTransfrom, and cleared on every init.
        /// </summary>
        private Dictionary<string,Transform> transCach = new Dictionary<string, Transform>();
        private List<Material> cacheMats = new List<Material>();

        /// <summary>
        /// Keyword and shader property IDs used by ShowReviveEffect; the IDs are looked up once per
        /// type rather than on each call.
        /// </summary>
        private static string reboneKeyword = "_START_REBONE_EFFECT_ON";
        private static int rebonePosID = Shader.PropertyToID("_RebonePos");
        private static int reboneStartTimeID = Shader.PropertyToID("_ReboneStartTime");
        private static int reboneInvSpeedID = Shader.PropertyToID("_ReboneSpeed");
        private static int reboneColorID = Shader.PropertyToID("_ReboneColor");
        private static int reboneColor2ID = Shader.PropertyToID("_ReboneColor2");
        private static int reboneMaxColorBlendID = Shader.PropertyToID("_MaxColorBlend");
        private static int reboneEdgeID = Shader.PropertyToID("_ReboneEdge");
        private static int reboneFadeOutID = Shader.PropertyToID("_ReboneFadeOut");
        private static int outlineSlashColorID = Shader.PropertyToID("_OutlineSlashColor");
        private static int outlineSlashSpeedID = Shader.PropertyToID("_OutlineSlashSpeed");
        private static int outlineSlashDelayID = Shader.PropertyToID("_OutlineSlashDelay");
        private static int outlineThicnessOffsetID = Shader.PropertyToID("_OutlineThicknessOffset");
        /// <summary>
        /// Pool counterpart of Init with the same steps, run when an existing instance is handed
        /// out again.
        /// </summary>
        public override void InitOnGetFromPool(object param)
        {
            base.InitOnGetFromPool(param);

            m_matPro = new MaterialPropertyBlock();
            if (param != null)
            {
                isLocalPlayer = (bool)param;
                activeSetCameraTarget = isLocalPlayer;
            }

            EnableDamageVisual = true;
            inSteadyShieldRender = false;
            transCach.Clear();
        }

        public override void ResetOnRecycleByPool()
        {
            // Destroy runs first so pooled objects and registered assets are returned while
            // MainObj still points at them; the fields below are then put back to their declared
            // defaults.
            Destroy();

            MainObj = null;
            ModelObj = null;

            MainTrans = null;
            activeSetCameraTarget = false;
            enableVisualUpdate = true;
            animator = null;
            boxAnimator = null;
            bRenderEnable = true;
            animSpeed = 1f;
            isLocalPlayer = false;

            active = false;
            posInit = false;
            curLerpPos = Vector3.zero;
            nextLerpPos = Vector3.zero;
            lasteLapseTimeLeft = 0;
            m_nScale = 10000;
            // Dropping the renderer array makes the next effect call collect renderers from
            // whatever object the next load produces.
            CacheRenderer = null;

            base.ResetOnRecycleByPool();
        }

        public override void OnEnable(bool bEnable)
        {
            base.OnEnable(bEnable);
            // Entity enable and object visibility are kept the same by routing through SetActive.
            SetActive(bEnable);
        }

        public override void AttachToWorld()
        {
            base.AttachToWorld();
            // Forces SetRender(true) inside SetActive to reach avatar and HUD, since SetRender
            // does nothing when the value matches.
            bRenderEnable = false;
            SetActive(true);
            // From here on the framework drives OnVisualUpdate each rendered frame until
            // DetachFromWorld removes the handler.
            game.lsFramework.OnVisualUpdate += OnVisualUpdate;
            // Facing changes raised by the parent's visual are mirrored here for as long as the
            // entity is in the world.
            if(Parent.Visual != null)
                Parent.Visual.OnFaceRightChangeInVisual += OnFaceRight;
        }

        private Renderer[] CacheRenderer;
        public override void DetachFromWorld()
        {
            base.DetachFromWorld();
            // Removes any running hit effect and its tint before the object is hidden.
            HideBeHitEffect();
            game.lsFramework.OnVisualUpdate -= OnVisualUpdate;
            SetActive(false);
            if (Parent.Visual != null)
                Parent.Visual.OnFaceRightChangeInVisual -= OnFaceRight;
        }

        /// <summary>
        /// 使用LSAssetManager加载的Object对象,可能是从LSAssetPool或者LSBundlePool中获得
        /// Model对象和Box对象可能是不存在的
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            // Releases every asset this visual registered with AddToUsedAssets, including animator
            // controllers and video clips.
            JalreRia.AssetManager.UnloadAndRemoveUsedAsset(this);
            if (line != null)
            {
                GameObject.Destroy(line.gameObject);
            }

            if (predictPosObj != null)
            {
                GameObject.Destroy(predictPosObj);
            }

            if (tplData != null)
            {
                // Without a main asset ID the object was not taken from the pool, so it is
                // destroyed outright; otherwise the blink is switched off before the object is
                // despawned into the lsVisual pool.
                if (string.IsNullOrEmpty(tplData.strMainAssetID))
                {
                    if (MainObj != null)
                    {
                        GameObject.Destroy(MainObj as GameObject);
                        MainObj = null;
                    }
                }
                else
                {
                    PlayCollectEnergyBlink(false);
                    JalreRia.PoolManager.Instance().Despawn(tplData.strMainAssetID, MainObj as GameObject, JalreRia.PoolNames.lsVisual, true);
                }
            }

            // Shapeshift copies are destroyed from the end of the list; null entries are skipped.
            for (int i = m_objListDelTemp.Count - 1; i >= 0; i--)
            {
                if (m_objListDelTemp[i] != null)
                    GameObject.Destroy(m_objListDelTemp[i]);
            }
            m_objListDelTemp.Clear();
            // MainObj is cleared in both branches, so later calls see no object and return early.
            MainObj = null;
            ModelObj = null;
        }

        public void OnFaceRight(bool bFaceRight)
        {
            // Missiles keep facing in scale or y rotation through SetMissileFaceRight; every other
            // kind mirrors the x scale through SetFaceRight.
            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Missile || Parent.Kind == (int)EntiBundleTypeTable.EntityType.EnityType_MapMissle)
            {
                // 远程类飞行物
                SetMissileFaceRight(bFaceRight);
            }
            else
            {
                SetFaceRight(bFaceRight);
            }
        }

        /// <summary>
        /// 设置朝向
        /// </summary>
        /// <param name="right">左右朝向</param>
        private void SetFaceRight(bool right)
        {
            if (MainObj == null)
                return;
            // A reversed skeleton faces the opposite way, so the requested direction is inverted
            // before it is applied.
            if (Parent.Transform.ReversBone)
                right = !right;

            // Facing is the sign of localScale.x with the magnitude kept: a scale of -1.2 asked to
            // face right becomes 1.2, and 1.2 asked to face left becomes -1.2.
            Vector3 pos = (MainTrans as Transform).localScale;
            float oldX = pos.x;
            pos.x = right ? Math.Abs(oldX) : -Math.Abs(oldX);
            // An unchanged sign returns here, so lights are flipped only on a real change; the y
            // negation in the light update would cancel itself if applied twice.
            if (pos.x == oldX)
                return;
            (MainTrans as Transform).localScale = pos;
            OnFaceRightChangeCartoonRenderLightDirection(right, oldX != pos.x);
        }

        /// <summary>
        /// Collects renderers and records per-renderer originals that facing and outline changes
        /// restore from later.
        /// </summary>
        public override void CacheCartoonRenderInfo()
        {
            // Includes inactive children; the array is reused by later effect methods and is only
            // collected again here or after a recycle clears it.
            CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);
            // Both caches are rebuilt from scratch, so entries from a previous model do not
            // survive.
            lightDirection.Clear();
            outLineWidth.Clear();
            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Character ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Monster)
            {
                if (MainObj != null)
                {
                    Renderer[] renders = CacheRenderer;
                    if(renders == null)
                        renders = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                    for (int index = 0; index < renders.Length; index++)
                    {
                        Renderer render = renders[index];
                        // Reading render.material gives this renderer its own material instance,
                        // so the writes below affect this entity alone.
                        Material material = render.material;
                        if (render is MeshRenderer ||
                            render is SkinnedMeshRenderer)
                        {
                            if (material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                                material.shader == ShaderManager.Instance().CarToonRenderSubUV)
                            {
                                float lineWidth = material.GetFloat(ShaderIDs._OutlineThickness);
                                string bodyName = render.gameObject.name;
                                // Renderers sharing a GameObject name keep the first width
                                // recorded.
                                if (!outLineWidth.ContainsKey(bodyName))
                                {
                                    outLineWidth.Add(bodyName, lineWidth);
                                }
                                
                                // When the entity faces left at caching time the fake light y is
                                // negated now, matching the state that later facing changes toggle
                                // from.
                                if(!Parent.Transform.FaceRight)
                                {
                                    Vector4 lightDir = material.GetVector(ShaderIDs._FakeLightDir);
                                    lightDir.y = -lightDir.y;
                                    material.SetVector(ShaderIDs._FakeLightDir, lightDir);
                                }
                            }
                            else if ((render is MeshRenderer ||
                                render is SkinnedMeshRenderer) &&
                                material.shader == ShaderManager.Instance().ModelUseShader)
                            {
                                render.GetPropertyBlock(m_matPro);
                                // ModelUseShader materials keep only the x of each light
                                // direction, the component that facing flips.
                                Vector4 lightDirection1 = material.GetVector("_LightDirection");
                                Vector4 lightDirection2 = material.GetVector("_LightDirection2");
                                string bodyName = render.gameObject.name;
                                if (!lightDirection.ContainsKey(bodyName))
                                {
                                    lightDirection.Add(bodyName, new Vector2(lightDirection1.x, lightDirection2.x));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts per-renderer lighting after SetFaceRight has changed the scale sign; only
        /// characters and monsters are handled.
        /// </summary>
        private void OnFaceRightChangeCartoonRenderLightDirection(bool bFaceRight, bool hasChangeFace)
        {
            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Character ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Monster)
            {
                if (MainObj != null)
                {
                    Renderer[] renders = CacheRenderer;
                    if(renders == null)
                        renders = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);
                    for (int index = 0; index < renders.Length; index++)
                    {
                        Renderer render = renders[index];
                        if (render is MeshRenderer ||
                            render is SkinnedMeshRenderer)
                        {
                            if (render.material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader || 
                                render.material.shader == ShaderManager.Instance().CarToonRenderSubUV)
                            {
                                // Cartoon shaders negate the fake light y in place, so this runs
                                // only when the facing actually changed.
                                if(hasChangeFace)
                                {
                                    // 内建灯只需要根据朝向调整就行了 不用像boss一样去解决遮罩问题
                                    Vector4 lightDir = render.material.GetVector(ShaderIDs._FakeLightDir);
                                    lightDir.y = -lightDir.y;
                                    render.material.SetVector(ShaderIDs._FakeLightDir, lightDir);
                                }
                            }
                            else if (render.material.shader == ShaderManager.Instance().ModelUseShader)
                            {
                                // Loads the renderer's current block so only the light entries set
                                // below change when it is written back.
                                render.GetPropertyBlock(m_matPro);
                                Vector2 lightDir2;
                                // A name missing from the cache leaves lightDir2 at zero, so that
                                // renderer gets a light x of 0.
                                lightDirection.TryGetValue(render.gameObject.name, out lightDir2);

                                Vector4 lightDirection1 = render.material.GetVector("_LightDirection");
                                // A light vector that is all zero in the material is left alone.
                                // Otherwise x becomes the cached value or its negative: a cached
                                // 0.6 gives 0.6 facing right and -0.6 facing left.
                                if (lightDirection1 != Vector4.zero)
                                {
                                    if (bFaceRight)
                                    {
                                        lightDirection1.x = lightDir2.x;
                                    }
                                    else
                                    {
                                        lightDirection1.x = -lightDir2.x;
                                    }
                                    m_matPro.SetVector("_LightDirection", lightDirection1);
                                    render.SetPropertyBlock(m_matPro);
                                }
                                Vector4 lightDirection2 = render.material.GetVector("_LightDirection2");
                                if (lightDirection2 != Vector4.zero)
                                {
                                    if (bFaceRight)
                                    {
                                        lightDirection2.x = lightDir2.y;
                                    }
                                    else
                                    {
                                        lightDirection2.x = -lightDir2.y;
                                    }
                                    m_matPro.SetVector("_LightDirection2", lightDirection2);
                                    render.SetPropertyBlock(m_matPro);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Missile facing: matchFace leaves the object as it is, Mirror flips scale, otherwise the
        /// y rotation is set.
        /// </summary>
        private void SetMissileFaceRight(bool faceRight)
        {
            if (MainObj == null)
                return;

            if (Parent.Transform.matchFace)
                return;

            // In mirror mode the sign of localScale.x carries the facing, positive for right, as
            // in SetFaceRight.
            if (Parent.Transform.Mirror)
            {
                Vector3 pos = (MainTrans as Transform).localScale;
                if (faceRight)
                {
                    pos.x = Math.Abs(pos.x);
                }
                else
                {
                    pos.x = -Math.Abs(pos.x);
                }

                (MainTrans as Transform).localScale = pos;
            }
            else
            {
                // Without mirror, right is a y angle of 180 and left is 0, keeping the current x
                // and z angles.
                Vector3 eular = (MainTrans as Transform).localRotation.eulerAngles;
                eular.y = faceRight ? 180 : 0;
                (MainTrans as Transform).localRotation = Quaternion.Euler(eular);
            }
        }

        /// <summary>
        /// Advances two counters by one per call: the model shake and the hit effect duration.
        /// </summary>
        public override void Update()
        {
            if (startModelShake)
            {
                // Shaking stops once the count passes modelShakeTime, and the model is put back at
                // its local origin.
                curModelShakeTime += 1;
                if (curModelShakeTime > modelShakeTime)
                {
                    startModelShake = false;
                    GameObject obj = ModelObj as GameObject;
                    obj.transform.localPosition = Vector3.zero;
                }
                else
                    RoleShake();
            }

            // Once the counter reaches the set length the effect and its tint are removed; a
            // length of zero means idle and nothing is counted.
            if(m_fHitEffectTime != 0 && m_fCurHitEffectTime >= m_fHitEffectTime)
            {
                HideBeHitEffect();
            }
            else if(m_fHitEffectTime != 0)
            {
                m_fCurHitEffectTime += 1;
            }
        }

        /// <summary>
        /// Side of the last shake offset; RoleShake alternates it on each call.
        /// </summary>
        private bool isShakeTrans = false;
        public override void StartRoleShake()
        {
            // Restarting while a shake runs resets the count, so the shake lasts its full length
            // again.
            startModelShake = true;
            curModelShakeTime = 0;
        }

        bool startModelShake = false;
        /// <summary>
        /// A third of LS_FRAME_RATE, counted in Update calls; at a rate of 30 this is 10 calls.
        /// </summary>
        float modelShakeTime = LSDefine.LS_FRAME_RATE / 3;
        float curModelShakeTime = 0;
        // 角色和boss受击震动
        void RoleShake()
        {
            // Moves the model child by ±0.01 on x on alternate calls while MainObj stays where the
            // logic put it.
            GameObject obj = ModelObj as GameObject;
            if (isShakeTrans)
            {
                obj.transform.localPosition = new Vector3(0.01f, 0, 0);
                isShakeTrans = false;
            }
            else
            {
                isShakeTrans = true;
                obj.transform.localPosition = new Vector3(-0.01f, 0, 0);
            }
        }

        /// <summary>
        /// Last name handed to the animator, after any substitution.
        /// </summary>
        private string lastAnimName = "";
        /// <summary>
        /// Requested animation held back while a substitute plays during a predicted position
        /// catch-up, and empty when none is pending; OnVisualUpdate plays it once the catch-up
        /// ends.
        /// </summary>
        private string realAniName = "";
        /// <summary>
        /// True while the substitute plays; SetPos then turns the entity along its visual motion
        /// instead of its logic facing.
        /// </summary>
        private bool bVisualCatch = false;

        /// <summary>
        /// 播放视觉部分动画
        /// </summary>
        /// <param name="aniName"></param>
        /// <param name="normalizedTime">播放的动画开始时间，不为0的时候，是继续之前该表现的播放</param>
        public override void PlayAnim(string aniName, float normalizedTime = 0f)
        {
            // Calls made before the model is loaded or while it is hidden are dropped, and
            // OnVisualUpdate replays the current logic animation on its first run.
            if (animator == null || !animator.gameObject.activeInHierarchy)
                return;

            if (game.DebugLogger != null && LSLogger.ENABLE_DEBUGLOG)
                game.DebugLogger.LogDebug(string.Format("[{0}]PlayAnim aniName {1} normalizedTime {2} \r\n{3}", Parent.Model.modelName, aniName, normalizedTime, string.Empty), Parent.EntityWorld);

            // For predicted entities during rollback or simulation passes, the prediction
            // handler's post-rollback step runs before any animation is chosen.
            if (Parent.IsPrediction())
            {
                if (Parent.EntityWorld.game.curUpdateType == PredictUpdateType.Frame_Update_Rever || Parent.EntityWorld.game.curUpdateType == PredictUpdateType.Frame_Update_Simulate)
                {
                    Parent.PredictHandler.Do_Rollback_After();
                }
            }

            if (!string.IsNullOrEmpty(aniName))
            {
                try
                {
                    if (Parent.IsPrediction())
                    {
                        // For predicted entities other than the local one, an animation whose name
                        // contains "daiji" is replaced by "paobu_01" while the handler still has a
                        // position blend pending, and the real name is kept for later.
                        if(Parent != Parent.EntityWorld.EntitySelf && aniName.Contains("daiji") && Parent.PredictHandler.HasPosLerp() )
                        {
                            realAniName = aniName;
                            aniName = "paobu_01";
                            bVisualCatch = true;
                        }
                        else
                        {
                            realAniName = string.Empty;
                            bVisualCatch = false;
                            // Outside a catch-up, facing returns to the logic value, undoing any
                            // motion-based facing SetPos applied while a substitute played.
                            OnFaceRight(Parent.Transform.FaceRight);
                        }
                        // The prediction handler decides whether this name would repeat a recorded
                        // animation; if so the animator is not restarted.
                        if (Parent.PredictHandler.CheckAnimRepeat(aniName))
                        {
                            if (game.DebugLogger != null && LSLogger.ENABLE_ROLLBACK_LOG)
                                game.gameLogManager.LogDebug(GameLogModule.PredictRollback, string.Format("------Frame:{0}  SeatID:{1} {2} PlayAnim:{3} CheckAnimRepeat return", Parent.EntityWorld.GetFrameIndex(), Parent.SeatIndex, Parent.Model.modelName, aniName));

                            return;
                        }
                        // Recorded before playing so a repeated request for the same name can be
                        // caught by CheckAnimRepeat.
                        Parent.PredictHandler.DoRecordAnim(aniName);

                        string curAniNmaeHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash.ToString();
                        if (curAniNmaeHash == aniName)
                        {
                            return;
                        }

                        if (game.DebugLogger != null && LSLogger.ENABLE_DEBUGLOG)
                        {
                            game.gameLogManager.LogDebug(GameLogModule.DebugNoFlag, string.Format("Frame:{0} [anim] seat:{1} buddyName:{2} aniName:{3} lerpLength:{4} curUpdateType:{5}",
                                Parent.EntityWorld.GetFrameIndex(), Parent.SeatIndex, Parent.GetBuddyName(), aniName, Parent.PredictHandler.lerpLength, Parent.EntityWorld.game.curUpdateType.ToString()));
                        }
                        if (game.DebugLogger != null && LSLogger.ENABLE_ROLLBACK_LOG)
                            game.gameLogManager.LogDebug(GameLogModule.PredictRollback, string.Format("------Frame:{0}  SeatID:{1} {2} PlayAnim:{3}", Parent.EntityWorld.GetFrameIndex(), Parent.SeatIndex, Parent.Model.modelName, aniName));

                        if (game.IsInRollbackRange())
                        {
                            animator.Play(aniName, 0, normalizedTime);
                        }
                        else
                        {
                            animator.Play(aniName, 0, normalizedTime);
                        }
                    }
                    else
                    {
                        // Non-predicted entities play directly on layer 0 at the given normalized
                        // start time.
                        animator.Play(aniName, 0, normalizedTime);
                    }
                    // Updated only when Play did not throw.
                    lastAnimName = aniName;
                }
                catch (Exception ex)
                {
                    // Animator errors are logged and swallowed, so callers never see an exception
                    // from here.
                    LSLog.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Blends into the named state over a fraction of its length; like PlayAnim, it does
        /// nothing while the animator is missing or inactive, and logs any exception.
        /// </summary>
        public override void PlayCrossFade(string aniName, float normalizedTransitionDuration, float normalizedTime = 0)
        {
            if (animator == null || !animator.gameObject.activeInHierarchy)
                return;
            if (!string.IsNullOrEmpty(aniName))
            {
                try
                {
                    animator.CrossFade(aniName, normalizedTransitionDuration, 0, normalizedTime);
                }
                catch (Exception ex)
                {
                    LSLog.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Stores the requested state, lets IsHideEffect force it false, then updates the object,
        /// renderers and path line.
        /// </summary>
        public override void SetActive(bool active)
        {
            this.active = active;
            if (IsHideEffect())
            {
                /// 经沟通过后，队友的技能特效都不显示。
                this.active = false;
            }
    
            // The object and render state are touched only when the object's active state differs,
            // so the per-frame calls from OnVisualUpdate usually cost one comparison.
            if (MainObj != null)
            {
                if ((MainObj as GameObject).GetCustomActive() != active)
                {
                    (MainObj as GameObject).SetCustomActive(active);
                    SetRender(active);
                }
            }

            if (line != null)
            {
                line.enabled = active;
            }
        }

        /// <summary>
        /// With cpu_cach off, or with showFriendEffect false, returns true for a teammate of the
        /// local entity whose current skill's level data has m_nTeamVisible set to 0.
        /// </summary>
        public override bool IsHideActionEffect()
        {
            bool isHide = false;
            if(OptimizationSwitch.cpu_cach)
            {
                isHide = GameSetManager.showFriendEffect;
            }
            if (!isHide && Parent.EntityWorld.EntitySelf != null)
            {
                // A teammate here is a non-monster in the local entity's camp with a different
                // player GUID.
                if( Parent != null && !Parent.IsMonster &&
                    Parent.Camp == Parent.EntityWorld.EntitySelf.Camp &&
                    Parent.PlayerGUID != Parent.EntityWorld.EntitySelf.PlayerGUID)
                {
                    GameData.SkillLevelTempData skillTempData = DataLayer.Instance.skillLevelTplata;
                    SkillLevelBaseData levelData = skillTempData.GetSkillLevelData(Parent.LsSkill.UsingSkillID);
                    if(levelData != null)
                    {
                        if(levelData != null && (levelData.configData.m_nTeamVisible == 0))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether this visual belongs to a missile fired by a teammate and should stay
        /// hidden.
        /// </summary>
        private bool IsHideEffect()
        {
            bool isHide = true;
            if(OptimizationSwitch.cpu_cach)
            {
                isHide = GameSetManager.showFriendEffect;
            }
            LSEntity cur =  Parent;
            LSEntity mine = this.Parent.EntityWorld.EntitySelf;
            LSEntity owner = cur.Owner;
            // With cpu_cach off isHide stays true and the method returns false. Otherwise, when
            // showFriendEffect is false, a missile owned by another non-monster player in the
            // local camp is hidden if its damage skill's level data has m_nTeamVisible at 0.
            if (!isHide && mine != null)
            {
                if (owner != null && !owner.IsMonster &&
                    cur.Camp == mine.Camp  &&
                    owner.PlayerGUID != mine.PlayerGUID)
                {
                    // boss黑洞没有选项
                    if(cur.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Missile || cur.Kind == (int)EntiBundleTypeTable.EntityType.EnityType_MapMissle)
                    {
                        GameData.SkillLevelTempData skillTempData = DataLayer.Instance.skillLevelTplata;
                        SkillLevelBaseData levelData = skillTempData.GetSkillLevelData(cur.Attribute.DamageData.nSkillID);
                        if(levelData != null)
                        {
                            if(levelData.configData.m_nTeamVisible == 0)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        public override bool IsActive()
        {
            return active;
        }

        bool IsToPlayInitAnim = true;
        /// <summary>
        /// Handler subscribed in AttachToWorld; runs every rendered frame between the logic frames
        /// that call SetPos.
        /// </summary>
        public void OnVisualUpdate(double elapseTimeLeft)
        {
            if (IsToPlayInitAnim)
            {
                // Cleared after one use and set again in OnPreLoadOK, so each load replays the
                // model's first current logic animation once the visual starts updating.
                IsToPlayInitAnim = false;
                ///  避免视觉比逻辑进的帧更快
                if (Parent.Model != null && Parent.Model.GetLstCurrentAnim().Count > 0)
                {
                    PlayAnim(Parent.Model.GetLstCurrentAnim()[0].AnimName);
                }
            }
            // 显示动画回退
            // 等回池再播回退的动画导致不会播动画了要及时播动画
            if (Parent.PredictHandler != null && !string.IsNullOrEmpty(realAniName) && !Parent.PredictHandler.HasPosLerp())
            {
                bVisualCatch = false;
                OnFaceRight(Parent.Transform.FaceRight);
                PlayAnim(realAniName);
            }

            // Blending needs a placed object: posInit must be set and the object active.
            if (MainObj != null && enableVisualUpdate && posInit && (MainObj as GameObject).GetCustomActive())
            {
                LerpPositionUpdate(elapseTimeLeft);
            }

            if (MainObj != null)
            {
                // Characters and assists face the camera side by y rotation: 0 when FaceFront, 180
                // otherwise.
                if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Character ||
                     Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Assit
                    )
                {
                    Vector3 eular = (MainTrans as Transform).localRotation.eulerAngles;
                    eular.y = Parent.Transform.FaceFront ? 0 : 180;
                    (MainTrans as Transform).localRotation = Quaternion.Euler(eular);
                }
                else if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Missile ||
                    Parent.Kind == (int)EntiBundleTypeTable.EntityType.EnityType_MapMissle)
                {
                    RotateToVelDirection();
                }
                // Reapplied each frame so the teammate-hiding rule in IsHideEffect catches changes
                // in settings or ownership.
                SetActive(active);
                UpdateLastAlphaEffect();
                UpdateCollectEnergyBlink();
            }
        }

        /// <summary>
        /// Places the object at Lerp(curLerpPos, nextLerpPos, t), where t is elapsed time inside
        /// the logic frame over FRAME_TIME.
        /// </summary>
        public void LerpPositionUpdate(double elapseTimeLeft)
        {
            if (enableVisualUpdate && posInit)
            {
                if (Parent.IsPrediction())
                {
                    // Predicted entities read the framework's predictElapseTime and ignore the
                    // passed value.
                    if (lasteLapseTimeLeft <= game.lsFramework.predictElapseTime)
                    {
                        lasteLapseTimeLeft = game.lsFramework.predictElapseTime;
                        // With a frame time of 0.066 and 0.033 elapsed the rate is 0.5, halfway
                        // between the two points; Vector3.Lerp clamps the rate to 0..1, so extra
                        // time holds the object at nextLerpPos.
                        float rate = (float)(game.lsFramework.predictElapseTime / FRAME_TIME);
                        if (Parent.SeatIndex == 0 && game.DebugLogger != null && LSLogger.ENABLE_TEMP_DEBUGLOG)
                            game.gameLogManager.LogDebug(GameLogModule.PredictPos, string.Format("------Frame:{0}[{1}] position:{2}->{3}--6", Parent.EntityWorld.GetFrameIndex(), Parent.Model.modelName, (MainObj as GameObject).transform.position, Vector3.Lerp(curLerpPos, nextLerpPos, rate)));

                        (MainObj as GameObject).transform.position = Vector3.Lerp(curLerpPos, nextLerpPos, rate);
                    }
                }
                else
                {
                    // The elapsed time must not fall below what was last applied; SetPos resets
                    // the stored value to 0 when a new target arrives.
                    if (lasteLapseTimeLeft <= elapseTimeLeft)
                    {
                        lasteLapseTimeLeft = elapseTimeLeft;

                        (MainObj as GameObject).transform.position = Vector3.Lerp(curLerpPos, nextLerpPos, (float)(elapseTimeLeft / FRAME_TIME));
                    }
                }
            }
        }

        /// <summary>
        /// Same per-frame steps as OnVisualUpdate without the object-active check or the animation
        /// replay; SetPos calls it so a new target takes effect at once.
        /// </summary>
        public void OnVisualUpdate_UncheckActive(double elapseTimeLeft)
        {
            if (MainObj == null)
                return;

            LerpPositionUpdate(elapseTimeLeft);
            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Missile ||
                    Parent.Kind == (int)EntiBundleTypeTable.EntityType.EnityType_MapMissle)
            {
                RotateToVelDirection();
            }
            else if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Character ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Assit)
            {
                Vector3 eular = (MainTrans as Transform).localRotation.eulerAngles;
                eular.y = Parent.Transform.FaceFront ? 0 : 180;
                (MainTrans as Transform).localRotation = Quaternion.Euler(eular);
            }

            UpdateLastAlphaEffect();
            UpdateCollectEnergyBlink();
        }

        /// <summary>
        /// Blink clock in seconds kept in 0..1, and whether the next half-period should write 1.
        /// </summary>
        float m_fBlinkTime = 1.0f;
        bool m_curEnableBlink = false;
        private void UpdateCollectEnergyBlink()
        {
            if (m_EnablePlayCollectEnergyBlink)
            {
                // Wrapping at 1 keeps the clock small; 1 is a whole number of 0.2 periods, so the
                // phase is unchanged.
                m_fBlinkTime += Time.deltaTime;
                if (m_fBlinkTime > 1.0f)
                    m_fBlinkTime--;
                float blinkDuration = 0.2f;
                // Each 0.2 second period writes 0 in its first half and 1 in its second, only on
                // transitions: a clock of 0.35 gives a phase of 0.15, past 0.1, so 1 is written.
                float blinkTime = m_fBlinkTime % blinkDuration;
                if (blinkTime > blinkDuration / 2 && m_curEnableBlink)
                {
                    SetCollectEnergyBlink(1);
                    m_curEnableBlink = false;
                }
                else if (blinkTime <= blinkDuration / 2 && !m_curEnableBlink)
                {
                    SetCollectEnergyBlink(0);
                    m_curEnableBlink = true;
                }
            }
        }

        /// <summary>
        /// Sets the red-yellow blink flag on cartoon-shader materials only; other shaders are not
        /// touched.
        /// </summary>
        public override void StartRedYellowBlink(bool isStart)
        {
            if (MainObj != null)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i] is MeshRenderer || renders[i] is SkinnedMeshRenderer)
                    {
                        if (renders[i].material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                            renders[i].material.shader == ShaderManager.Instance().CarToonRenderSubUV)
                        {
                            renders[i].material.SetFloat(ShaderIDs._EnableRedYellowBlink, isStart ? 1 : 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plays a hit effect that follows the model and tints materials; Update removes both once
        /// the duration is reached.
        /// </summary>
        public override void StartBeHitEffect(GameData.XplCommon.AttackPhysEffect.BeHitEffect effect)
        {
            if (MainObj != null)
            {
                m_fCurHitEffectTime = 0;
                // The configured time is scaled by LS_FRAME_RATE over 1000 into Update calls; for
                // example 500 at a rate of 30 gives 15.
                m_fHitEffectTime = effect.m_nEffectTime * LSDefine.LS_FRAME_RATE / 1000;
                // 播放参数
                GameData.EffectPlayParam param = new GameData.EffectPlayParam();
                // The effect follows the "Dummy_01" node with a fixed offset.
                param.bFollow = true;
                param.strEffectID = effect.m_strEffectId;
                param.strFollowObj = "Dummy_01";
                param.RelatePos = new LSVector(0, 5000, 0);
                // Kept so HideBeHitEffect can remove this effect.
                m_BeHitEffect = Parent.EffectVisual.PlayEffect(param);

                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    Renderer render = renders[i];
                    if (render is MeshRenderer ||
                        render is SkinnedMeshRenderer)
                    {
                        Shader shader = render.material.shader;
                        if (shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                            shader == ShaderManager.Instance().CarToonRenderSubUV ||
                            shader == ShaderManager.Instance().ModelUseShader)
                        {
                            // The configured color effect type is written to the shader as the hit
                            // color mode; HideBeHitEffect writes 0.
                            render.material.SetFloat(ShaderIDs._EnableBeHitColor, effect.m_nColorEffectType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until renderers are cached. Entities sorted on top share a base queue of
        /// 1800, others 2100, unless their shader already renders in the transparent range.
        /// </summary>
        public override void SetZRenderQ(int renderQueue)
        {
            if(null == CacheRenderer)
                return;
         
            var logicEntity = Parent;
            int juqiShaderID = ShaderManager.Instance().JuqiShader_ID;
            for (int i = 0; i < CacheRenderer.Length; ++i)
            {
                var mat = CacheRenderer[i].material;
                if (!(CacheRenderer[i] is SkinnedMeshRenderer) && !(CacheRenderer[i] is MeshRenderer)) continue;

                if (null == mat) continue;
                // With gc_str on, the particle shader is skipped by comparing instance IDs rather
                // than reading its name string.
                if (OptimizationSwitch.gc_str)
                {
                    if (juqiShaderID == mat.shader.GetInstanceID()) continue;
                }
                else
                {
                    if (mat.shader.name == "Particles/Alpha Blended(Fall Off)") continue;
                }
                // The same kinds that OnPreLoadOK gives a SceneCharacterSort component, so
                // sceneCharacterSort is set whenever it is used below.
                bool isTop = logicEntity.IsMonster || logicEntity.IsCharacter || logicEntity.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Mining || logicEntity.IsSummon;
                // With renderQueue 5, a top entity gets 1805, any other entity gets 2105, or 3000
                // when its shader's queue is already 3000 or more.
                int surplusRenderQ = isTop ? (1800 + renderQueue) : ((mat.shader.renderQueue >= 3000 || isTop) ? 3000 : (2100 + renderQueue));
                mat.renderQueue = surplusRenderQ;       //主体的renderqueue 

                // The sort component is placed one queue above the body so it draws over it.
                if (isTop)
                {
                    // 顶层的图集需要再比上一层
                    sceneCharacterSort.SetRenderQueue(surplusRenderQ + 1);
                }
            }
        }

        /// <summary>
        /// Resets the hit timer, removes the effect and sets the hit color flag back to 0 on the
        /// tinted shaders.
        /// </summary>
        private void HideBeHitEffect()
        {
            m_fCurHitEffectTime = 0;
            m_fHitEffectTime = 0;
            if (m_BeHitEffect != null)
            {
                EffectManager.Instance().RemoveEffect((EffectPlayer)m_BeHitEffect);
            }

            if (MainObj != null && MainObj as GameObject != null)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    Material mat = renders[i].material;
                    if ((renders[i] is MeshRenderer ||
                        renders[i] is SkinnedMeshRenderer) &&
                        (mat.shader == ShaderManager.Instance().ModelUseShader ||
                        mat.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                        mat.shader == ShaderManager.Instance().CarToonRenderSubUV))
                    {
                        mat.SetFloat(ShaderIDs._EnableBeHitColor, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Takes a logic position and either snaps the object there or sets up a blend from the
        /// previous target; predicted entities first add the handler's visual offset.
        /// </summary>
        public override void SetPos(LSVector pos, bool setPosNow = false, bool bLerpMove = false)
        {
            if (MainObj != null)
            {
                ///  预测表现被回退变化的线
                ///  发现很多临时单位的位置没有更新
                LSVector org_pos = pos;
                // Prediction branch: adds the visual offset to pos and updates the bookkeeping
                // that the next call reads.
                if (Parent.IsPrediction())
                {
                    if (Parent.SeatIndex == 0 && game.DebugLogger != null && LSLogger.ENABLE_TEMP_DEBUGLOG)
                        game.gameLogManager.LogDebug(GameLogModule.PredictPos, string.Format("------Frame:{0}[{1}] SetPos:{2}->{3} setPosNow:{4} bLerpMove:{5}", Parent.EntityWorld.GetFrameIndex(), Parent.Model.modelName, Parent.Transform.Pos, pos.ToString(), setPosNow, bLerpMove));

                    // Rollback and simulation passes run the handler's post-rollback step and
                    // return further down before the object is moved.
                    if (Parent.EntityWorld.game.curUpdateType == PredictUpdateType.Frame_Update_Rever || Parent.EntityWorld.game.curUpdateType == PredictUpdateType.Frame_Update_Simulate)
                    {
                        Parent.PredictHandler.Do_Rollback_After();
                    }

                    // 逻辑位移重置视觉位移
                    if(!bLerpMove)
                    {
                        // A real logic move drops any pending visual offset, so the visual error
                        // is measured from the logic position again.
                        Parent.PredictHandler.lerpLength = LSVector.Zero;
                        Parent.PredictHandler.predictErrorPos = Parent.Transform.Pos + Parent.PredictHandler.lerpLength;
                    }

                    if(Parent.bPredict_Visual_Log)
                        LSLog.LogFormat(LSLogTag.LTPredict, "frame:{0} buddyName:{1} SetPos:{2} lerpLength:{3} State:{4} UpdateType:{5} setPosNow:{6}", Parent.EntityWorld.GetFrameIndex(), Parent.GetBuddyName(), pos, Parent.PredictHandler.lerpLength, Parent.Behavior.StateMain.CurSubState.StateID, Parent.EntityWorld.game.curUpdateType.ToString(), setPosNow);

                    // No object movement happens while past frames are replayed; only the handler
                    // state above is updated.
                    if (Parent.EntityWorld.game.curUpdateType == PredictUpdateType.Frame_Update_Rever ||
                        Parent.EntityWorld.game.curUpdateType == PredictUpdateType.Frame_Update_Simulate)
                    {
                        return;
                    }

                    // posType 1: the logic position did not change, so the offset continues from
                    // the last step; posType 2: it changed, and the offset is computed from zero.
                    int posType = 0;
                    if (lastLoigcPos == pos)
                    {
                        posType = 1;
                        pos += Parent.PredictHandler.CalPredictLerp(lastDeltaPos);
                    }
                    else
                    {
                        posType = 2;
                        pos += Parent.PredictHandler.CalPredictLerp(LSVector.Zero);
                    }

                    LSVector curVisualPos = GameData.LSDataHelper.U3DVector2LSVector((MainObj as GameObject).transform.position.ToLVector3());
                    // The offset added this call; while a substitute animation plays, a negative x
                    // offset makes the entity face right, otherwise left.
                    lastDeltaPos = pos - org_pos;
                    if(bVisualCatch)
                    {
                        OnFaceRight(lastDeltaPos.x < 0 ? true : false);
                    } 
                    if(Parent.bPredict_Visual_Log)
                        LSLog.LogFormat(LSLogTag.LTPredict, "frame:{0} buddyName:{1} Pos:{2} lerpLength:{3} posType:{4} lastDeltaPos:{5} setPosNow:{6} curUpdateType:{7}", Parent.EntityWorld.GetFrameIndex(), Parent.GetBuddyName(), pos, Parent.PredictHandler.lerpLength, posType, lastDeltaPos, setPosNow, Parent.EntityWorld.game.curUpdateType.ToString());

                    if (game.DebugLogger != null && LSLogger.ENABLE_DEBUGLOG)
                    {
                        game.gameLogManager.LogDebug(GameLogModule.DebugNoFlag, string.Format("Frame:{0} [pos] seat:{1} buddyName:{2} Pos:{3} lerpLength:{4} posType:{5} deltaPos:{6} lastLoigcPos:{7} bLerpMove:{8} org_pos:{9} updateType:{10}",
                            Parent.EntityWorld.GetFrameIndex(), Parent.SeatIndex, Parent.GetBuddyName(), pos, Parent.PredictHandler.lerpLength, posType, lastDeltaPos, lastLoigcPos, bLerpMove, org_pos, Parent.EntityWorld.game.curUpdateType.ToString()));

                        if (!bLerpMove)
                        {
                            if (LSLogger.ENABLE_DEBUGLOG && game.DebugLogger != null)
                                game.gameLogManager.LogDebug(GameLogModule.DebugNoFlag, string.Format("Frame:{0} [pos] seat:{1} buddyName:{2} StackTrack:{3}", Parent.EntityWorld.GetFrameIndex(), Parent.SeatIndex, Parent.GetBuddyName(), string.Empty));
                        }
                    }

                    // After a logic move the carried offset becomes the visual step since the last
                    // call, so a following still frame keeps moving at the same pace.
                    if (posType == 2)
                    {
                        lastDeltaPos = pos - lastVisualPos;
                    }

                    // Both positions are stored for comparison on the next call.
                    lastVisualPos = pos;
                    lastLoigcPos = org_pos;
                }
                else
                {
                    // Non-predicted objects that are hidden keep their old blend points and stored
                    // elapsed time.
                    if (!(MainObj as GameObject).GetCustomActive())
                        return;
                }
                // The first placement snaps and sets both endpoints to it, so no blend starts from
                // the origin.
                if (!posInit)
                {
                    posInit = true;

                    if (Parent.SeatIndex == 0 && game.DebugLogger != null && LSLogger.ENABLE_TEMP_DEBUGLOG)
                        game.gameLogManager.LogDebug(GameLogModule.PredictPos, string.Format("------Frame:{0}[{1}] position:{2}->{3} setPosNow:{4} bLerpMove:{5} --1\r\n{6}", Parent.EntityWorld.GetFrameIndex(), Parent.Model.modelName, (MainObj as GameObject).transform.position, LSDataHelper.LSVector2U3DVector(pos).ToVector3(), setPosNow, bLerpMove, LSLogger.PrintStackTrack()));

                    (MainObj as GameObject).transform.position = LSDataHelper.LSVector2U3DVector(pos).ToVector3();
                    curLerpPos = (MainObj as GameObject).transform.position;
                    nextLerpPos = (MainObj as GameObject).transform.position;
                }
                else if (setPosNow)
                {
                    // A forced placement snaps the same way and discards any blend in progress.
                    if (Parent.SeatIndex == 0 && game.DebugLogger != null && LSLogger.ENABLE_TEMP_DEBUGLOG)
                        game.gameLogManager.LogDebug(GameLogModule.PredictPos, string.Format("------Frame:{0}[{1}] position:{2}->{3} setPosNow:{4} bLerpMove:{5} --2", Parent.EntityWorld.GetFrameIndex(), Parent.Model.modelName, (MainObj as GameObject).transform.position, LSDataHelper.LSVector2U3DVector(pos).ToVector3(), setPosNow, bLerpMove));

                    (MainObj as GameObject).transform.position = LSDataHelper.LSVector2U3DVector(pos).ToVector3();
                    curLerpPos = (MainObj as GameObject).transform.position;
                    nextLerpPos = (MainObj as GameObject).transform.position;
                }
                else
                {
                    // The new blend starts from the previous target rather than the object's
                    // current position, so an unfinished blend moves to its end point before the
                    // next step.
                    curLerpPos = nextLerpPos;
                    nextLerpPos = LSDataHelper.LSVector2U3DVector(pos).ToVector3();
                    // Applies the new pair at once using the framework's current elapsed time.
                    OnVisualUpdate_UncheckActive(game.lsFramework.ElapseTime);
                }

                // Lets the next visual updates advance from the start of the new frame.
                lasteLapseTimeLeft = 0;
            }
        }

        /// <summary>
        /// Unity-space version of SetPos without prediction offsets; a normal update blends from
        /// where the object currently is rather than from the old target.
        /// </summary>
        public override void SetPos(LVector3 pos, bool setPosNow = false)
        {
            if (MainObj != null)
            {
                if (!Parent.IsPrediction())
                {
                    if (!(MainObj as GameObject).GetCustomActive())
                        return;
                }
                if (!posInit)
                {
                    if (Parent.SeatIndex == 0 && game.DebugLogger != null && LSLogger.ENABLE_TEMP_DEBUGLOG)
                        game.gameLogManager.LogDebug(GameLogModule.PredictPos, string.Format("------Frame:{0}[{1}] position:{2}->{3} setPosNow:{4}--3", Parent.EntityWorld.GetFrameIndex(), Parent.Model.modelName, (MainObj as GameObject).transform.position, pos.ToVector3(), setPosNow));

                    posInit = true;
                    (MainObj as GameObject).transform.position = pos.ToVector3();
                    curLerpPos = (MainObj as GameObject).transform.position;
                    nextLerpPos = (MainObj as GameObject).transform.position;
                }
                else if (setPosNow)
                {
                    if (Parent.SeatIndex == 0 && game.DebugLogger != null && LSLogger.ENABLE_TEMP_DEBUGLOG)
                        game.gameLogManager.LogDebug(GameLogModule.PredictPos, string.Format("------Frame:{0}[{1}] position:{2}->{3} setPosNow:{4}--4", Parent.EntityWorld.GetFrameIndex(), Parent.Model.modelName, (MainObj as GameObject).transform.position, pos.ToVector3(), setPosNow));

                    (MainObj as GameObject).transform.position = pos.ToVector3();
                    curLerpPos = (MainObj as GameObject).transform.position;
                    nextLerpPos = (MainObj as GameObject).transform.position;
                }
                else
                {
                    curLerpPos = (MainObj as GameObject).transform.position;
                    nextLerpPos = pos.ToVector3();
                }
                lasteLapseTimeLeft = 0;
            }
        }

        public override void SetMainLogicPosObj()
        {
        }

        /// <summary>
        /// The next SetPos will snap instead of blend.
        /// </summary>
        public override void SetPosDirect()
        {
            posInit = false;
        }

        /// <summary>
        /// Quaternion.Slerp clamps its factor to 0..1, so a rotationSpeed of 0 leaves the rotation
        /// as it is and any value of 1 or more turns straight at the target's chest.
        /// </summary>
        public override void AjustRotation(object traceTarget, int rotationSpeed)
        {
            (MainTrans as Transform).rotation = Quaternion.Slerp((MainTrans as Transform).rotation, Quaternion.LookRotation((traceTarget as LSEntity).Avatar.GetChestPos().ToVector3() - (MainTrans as Transform).position), rotationSpeed);
        }

        /// <summary>
        /// Turns the object at once so its local x axis points from it to the target's chest.
        /// </summary>
        public override void AjustRotationXAndZ(object traceTarget, int rotationSpeed)
        {
            Vector3 targetPos = (traceTarget as LSEntity).Avatar.GetChestPos().ToVector3();
            Vector3 selfPos = (MainTrans as Transform).position;
            Vector3 vec1 = targetPos - selfPos;
            Vector3 vec2 = new Vector3(vec1.z, vec1.y, vec1.x);
            (MainTrans as Transform).right = vec1;
        }

        private void SetU3DPos(Vector3 vecPos)
        {
            if (MainObj != null)
                (MainObj as GameObject).transform.position = vecPos;
        }

        /// <summary>
        /// Returns zero when no object is loaded, so callers cannot tell this from a real origin.
        /// </summary>
        public override LVector3 GetU3DPos()
        {
            if (MainObj != null)
                return (MainObj as GameObject).transform.position.ToLVector3();
            return LVector3.zero;
        }

        /// <summary>
        /// Applies the logic scale times the entity scale and the initial ratio, keeping the facing
        /// sign.
        /// </summary>
        public override void SetScaleVisual(LSVector scale)
        {
            if (MainObj != null)
            {
                // Integer fixed point: EntityScale 12000 with ratio 10000 gives 12000, and the
                // logic scale is then multiplied by 12000 and divided by 10000, a factor of 1.2.
                int changeScale = Parent.EntityScaleComp.EntityScale * Parent.Transform.nInalScaleRatio / 10000;
                var vec = LSDataHelper.LSVector2U3DVector(scale * changeScale / 10000).ToVector3();
                if (Parent.Kind != (int)EntiBundleTypeTable.EntityType.EntityType_Missile &&
                    Parent.Kind != (int)EntiBundleTypeTable.EntityType.EnityType_MapMissle)
                {
                    // Characters and other non-missiles carry facing in the x sign, so it is
                    // reapplied from the logic facing.
                    vec.x = Parent.Transform.FaceRight ? Math.Abs(vec.x) : -Math.Abs(vec.x);
                    (MainObj as GameObject).transform.localScale = vec;
                }
                else
                {
                    (MainObj as GameObject).transform.localScale = vec;
                    // Missiles may carry facing in scale (Mirror mode), so facing is reapplied
                    // after the scale write.
                    SetMissileFaceRight(Parent.Transform.FaceRight);
                }
            }
        }

        /// <summary>
        /// The logic rotation is converted to Unity space and applied as world Euler angles.
        /// </summary>
        public override void SetRotation(LSVector rotation)
        {
            if (MainObj != null)
            {
                (MainObj as GameObject).transform.rotation = Quaternion.Euler(LSDataHelper.LSVector2U3DVector(rotation).ToVector3());
            }
        }

        /// <summary>
        /// 1000 maps to 1.0 and 500 to 0.5; the value is stored so it can be read through AnimSpeed
        /// even when no animator exists yet.
        /// </summary>
        public override void SetAnimSpeed(int speed)
        {
            animSpeed = speed / 1000f;
            if (animator != null)
                animator.speed = animSpeed;
            if (boxAnimator != null)
                boxAnimator.speed = animSpeed;
        }

        /// <summary>
        /// Propagates visibility to the avatar and HUD only when it differs from the last value
        /// sent.
        /// </summary>
        public void SetRender(bool bRender)
        {
            if (bRender != bRenderEnable)
            {
                bRenderEnable = bRender;
                if (Parent.Avatar != null)
                {
                    Parent.Avatar.SetRender(bRender);
                }
                if (Parent.HudComp != null)
                {
                    Parent.HudComp.SetRender(bRender);
                }
            }
        }

        /// <summary>
        /// Builds the Unity object for this entity once its assets are cached; later calls return
        /// at once because loadFinished is already set.
        /// </summary>
        public override void OnPreLoadOK(string strAniName)
        {
            if (loadFinished)
                return;
            loadFinished = true;

            // The main asset must already be cached; if it is not, the load stops with
            // loadFinished set, so it is not retried.
            Object obj = JalreRia.AssetManager.globalAssetManager.UseCachedObj(tplData.strMainAssetID);
            if (obj == null)
            {
                LSLog.LogError(Parent.TemplateID.ToString() + "  LSVisual OnPreloadOK not find asset:" + tplData.strMainAssetID);
                return;
            }
            // Registering the asset ties its lifetime to this visual until Destroy releases it.
            JalreRia.AssetManager.AddToUsedAssets(this, tplData.strMainAssetID);

            // Spawned at the logic position converted to Unity space.
            MainObj = JalreRia.PoolManager.Instance().Spawn(tplData.strMainAssetID, obj, LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos).ToVector3(),
                    JalreRia.PoolNames.lsVisual);

            // 找不到再用Instantiate()
            if (MainObj == null)
            {
                // Falls back to a plain instance when the pool returns nothing; Destroy still
                // despawns it to the pool because the asset ID is set.
                MainObj = Object.Instantiate(obj, LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos).ToVector3(), Quaternion.identity) as GameObject;
                LSLog.LogError("缓冲池中不存在的对象资源ID:" + tplData.strMainAssetID);
            }

            // Entities that sort on top get a SceneCharacterSort component, added when the prefab
            // lacks one, for SetZRenderQ.
            if ((Parent.IsCharacter || Parent.IsMonster || Parent.IsSummon) || Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Mining)
            {
                sceneCharacterSort = (MainObj as GameObject).GetComponent<SceneCharacterSort>();
                if (sceneCharacterSort == null)
                    sceneCharacterSort = (MainObj as GameObject).AddComponent<SceneCharacterSort>();
            }

            // Scale is applied before the model is looked up so facing sign and size are set from
            // the start.
            SetScaleVisual(Parent.Transform.Scale);

            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Character ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Monster ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Boss ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Assit ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Mining ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Gas ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_SevenForest ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Seated
                )
            {
                // With a model name the model is that child; without one the whole object is the
                // model.
                if (tplData.GetModelName() != null)
                {
                    Transform tfModel = (MainObj as GameObject).transform.Find(tplData.GetModelName());
                    if (tfModel != null)
                    {
                        ModelObj = tfModel.gameObject;
                        // The model gets an AnimationEvent component if it lacks one.
                        if ((ModelObj as GameObject).GetComponent<AnimationEvent>() == null)
                            (ModelObj as GameObject).AddComponent<AnimationEvent>();
                    }
                }
                else
                {
                    ModelObj = MainObj;
                }
                if (tplData.GetBoxName() != null)
                {
                    // The box child is moved to the "Hide" layer and deactivated at once.
                    Transform tfBox = (MainObj as GameObject).transform.Find(tplData.GetBoxName());
                    if (tfBox != null)
                    {
                        BoxObj = tfBox.gameObject;
                        LSSingleton<AbstractVisual.LSVisualhelper>.Instance.SetLayer("Hide", BoxObj);
                        BoxObj.SetCustomActive(false);
                    }
                }

                if (ModelTrans != null)
                {
                    // Always animating keeps state changes advancing while the model is off
                    // screen.
                    animator = ModelTrans.GetComponent<Animator>();
                    if (animator != null)
                        animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

                    if (BoxTrans)
                    {
                        boxAnimator = BoxTrans.GetComponent<Animator>();
                    }
                }

                // Picks and installs the controller, which also sets the culling mode again.
                CheckAniCtrl(tplData.GetBattleAniName(), tplData.GetNoBattleAniName());
                IsToPlayInitAnim = true; //这里初始播放固定帧数的初始动作

            }

            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Boss)
            {
                // Bosses are drawn on the scene layer.
                LSSingleton<AbstractVisual.LSVisualhelper>.Instance.SetLayer("BaseScene", MainObj);
            }


            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Doodad ||
                Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_MapDoodad)
            {
                LSSingleton<AbstractVisual.LSVisualhelper>.Instance.SetLayer("BaseScene", MainObj);

                // Doodads and missiles animate only when visible.
                animator = (MainObj as GameObject).GetComponent<Animator>();
                if(animator != null)
                    animator.cullingMode = AnimatorCullingMode.CullCompletely;
            }
            if (Parent.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Missile || Parent.Kind == (int)EntiBundleTypeTable.EntityType.EnityType_MapMissle)
            {
                animator = (MainObj as GameObject).GetComponent<Animator>();
                if (animator != null)
                    animator.cullingMode = AnimatorCullingMode.CullCompletely;

                SetMissileFaceRight(Parent.Transform.FaceRight);
            }

            // The entity finishes its own post-load setup, which calls back into PreloadPostInit
            // for rotation and facing.
            Parent.PreloadPostInit();
            // The object stays hidden until AttachToWorld calls SetActive(true).
            if ((MainObj as GameObject).GetCustomActive())
                (MainObj as GameObject).SetCustomActive(false);

            SetDoEventReturnFlag(false);
        }

        /// <summary>
        /// 设置播放控制器
        /// </summary>
        /// <param name="strName"></param>
        public void ResetAniCtrl(string strName)
        {
            // Nothing changes when the controller asset is not cached; a found asset is registered
            // so Destroy releases it.
            Object obj = JalreRia.AssetManager.globalAssetManager.UseCachedObj(strName);
            if (obj != null)
            {
                JalreRia.AssetManager.AddToUsedAssets(this, strName);
                animator.runtimeAnimatorController = obj as RuntimeAnimatorController;
            }
        }

        public void CheckAniCtrl(string battleCtrl, string noBattleCtrl)
        {
            // Watch entities use the non-battle controller when one is named; everything else uses
            // the battle controller.
            string equipCtrlName = battleCtrl;
            if (Parent.IsWatchEntity && !string.IsNullOrEmpty(noBattleCtrl))
            {
                equipCtrlName = noBattleCtrl;
            }
            
            // A controller name that is not cached leaves the current controller and culling mode
            // unchanged.
            Object obj = JalreRia.AssetManager.globalAssetManager.UseCachedObj(equipCtrlName);
            if (obj != null)
            {
                JalreRia.AssetManager.AddToUsedAssets(this, equipCtrlName);
                animator.runtimeAnimatorController = obj as RuntimeAnimatorController;
                // 将剪切视错处理改为不剪切，防止电影播完没清理干净状态
                animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }
        }

        /// <summary>
        /// 设置播放控制器
        /// </summary>
        /// <param name="strName"></param>
        public void ResetBoxAniCtrl(string strName)
        {
            // Same as ResetAniCtrl but for the box animator.
            Object obj = JalreRia.AssetManager.globalAssetManager.UseCachedObj(strName);
            if (obj != null)
            {
                JalreRia.AssetManager.AddToUsedAssets(this, strName);
                boxAnimator.runtimeAnimatorController = obj as RuntimeAnimatorController;
            }
        }

        /// <summary>
        /// Sets outline width on cartoon and ModelUseShader materials; a value of 0 restores each
        /// renderer's width recorded in CacheCartoonRenderInfo.
        /// </summary>
        public override void SetRendererMaterialOutline(float outline)
        {
            if (MainObj != null)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    float lineWidth = outline;
                    Renderer render = renders[i];
                    // With 0 the width comes from outLineWidth by GameObject name; a name not
                    // cached yields 0.
                    if (outline == 0)
                    {
                        string bodyName = render.gameObject.name;
                        outLineWidth.TryGetValue(bodyName, out lineWidth);
                    }
                        
                    if (render is MeshRenderer || render is SkinnedMeshRenderer)
                    {
                        Shader shader = render.material.shader;
                        if (shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                            shader == ShaderManager.Instance().CarToonRenderSubUV)
                        {
                            render.material.SetFloat(ShaderIDs._OutlineThickness, lineWidth);
                        }
                        else if (shader == ShaderManager.Instance().ModelUseShader)
                        {
                            // ModelUseShader materials take the width through _RTOutline instead
                            // of the cartoon outline property.
                            render.material.SetFloat("_RTOutline", lineWidth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starting resets the toggle flag so the first update writes 0 once the clock is in a
        /// first half-period; stopping writes 0 at once.
        /// </summary>
        public override void PlayCollectEnergyBlink(bool isPlay)
        {
            m_EnablePlayCollectEnergyBlink = isPlay;
            m_curEnableBlink = false;
            if (!isPlay)
            {
                SetCollectEnergyBlink(0);
            }
        }

        /// <summary>
        /// Writes the blink value to every model or cartoon shader material on a mesh or skinned
        /// mesh renderer.
        /// </summary>
        private void SetCollectEnergyBlink(float val)
        {
            if (MainObj != null)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    Material material = renders[i].material;
                    if ((renders[i] is MeshRenderer ||
                        renders[i] is SkinnedMeshRenderer) &&
                        (material.shader == ShaderManager.Instance().ModelUseShader ||
                        material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                        material.shader == ShaderManager.Instance().CarToonRenderSubUV))
                    {
                        material.SetFloat(ShaderIDs._EnableBlink, val);
                    }
                }
            }
        }

        /// <summary>
        /// Cartoon shaders take the color as outline color; ModelUseShader takes it as
        /// _LineAdjustColor.
        /// </summary>
        public override void SetRendererMaterialLineAdjustColor(LColor color)
        {
            if (MainObj != null)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    Renderer render = renders[i];
                    if (render is MeshRenderer ||
                        render is SkinnedMeshRenderer)
                    {
                        Material material = render.material;
                        if (material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                            material.shader == ShaderManager.Instance().CarToonRenderSubUV)
                        {
                            material.SetColor(ShaderIDs._OutlineColor, color.ToColor());
                        }
                        else if (material.shader == ShaderManager.Instance().ModelUseShader)
                        {
                            material.SetColor("_LineAdjustColor", color.ToColor());
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 渲染颜色
        /// </summary>
        /// <param name="color"></param>
        public override void SetRendererMaterialColor(LColor color)
        {
            // Sets the base color on model and cartoon shader materials; other shaders are not
            // touched.
            if (MainObj != null)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    Material material = renders[i].material;
                    if ((renders[i] is MeshRenderer ||
                        renders[i] is SkinnedMeshRenderer) &&
                        (material.shader == ShaderManager.Instance().ModelUseShader ||
                        material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader||
                        material.shader == ShaderManager.Instance().CarToonRenderSubUV))
                    {
                        material.SetColor(ShaderIDs._Color, color.ToColor());
                    }
                }
            }
        }

        /// <summary>
        /// 渲染美术的颜色通道的Alpha
        /// 设置自身显示Alpha
        /// </summary>
        /// <param name="alpha"></param>
        public override void SetRendererMaterialAlpha(float alpha, bool isAdd = false)
        {
            // 溶解中有透明度控制
            if (MainObj != null && !Parent.Destorying)
            {
                // A repeat of the last alpha written returns without touching materials or render
                // queues.
                if (alpha == fAlpha)
                {
                    return;
                }

                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    Renderer render = renders[i];
                    Shader shader = render.material.shader;
                    if ((render is MeshRenderer || render is SkinnedMeshRenderer) &&
                        (shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader||
                        shader == ShaderManager.Instance().CarToonRenderSubUV))
                    {
                        // Cartoon shaders also switch blend mode, so values below 1 blend with
                        // what is behind them.
                        SetShaderAlphaParam(render.material, alpha);
                        Color clr = render.material.color;
                        clr.a = alpha;
                        // Recorded only when a material was written, so with no matching renderer
                        // the next call with the same value runs again.
                        fAlpha = alpha;
                        render.material.color = clr;
                    }
                    else if ((render is MeshRenderer ||
                        render is SkinnedMeshRenderer) &&
                        (shader == ShaderManager.Instance().ModelUseShader || 
                         shader == ShaderManager.Instance().ModelUIUseShader)
                        )
                    {
                        if (render.material.HasProperty(ShaderIDs._Color))
                        {

                            Color clr = render.material.color;
                            clr.a = alpha;
                            fAlpha = alpha;
                            render.material.color = clr;
                        }
                    }
                    else if (shader == ShaderManager.Instance().ModelUseShaderAlpha)
                    {
                        // ModelUseShaderAlpha materials are changed regardless of renderer type,
                        // as long as they have a color property.
                        if (render.material.HasProperty(ShaderIDs._Color))
                        {
                            Color clr = render.material.color;
                            clr.a = alpha;
                            fAlpha = alpha;
                            render.material.color = clr;
                        }
                    }
                }
                // Queues are recomputed because alpha changes may change which shaders count as
                // transparent.
                Parent.ResetRenderQueue();
            }
        }

        /// <summary>
        /// Applies a twinkle color to every mesh and skinned mesh renderer regardless of shader.
        /// </summary>
        public override void SetRendererMaterialTwinkleColor(LColor color)
        {
            // 开启稳定护盾中 去统一设置透明度
            if(inSteadyShieldRender)
            {
                twinkerColorCache = color;
                if (color.a != 0)
                    return;
            }
            // During the steady shield look only colors with zero alpha reach this point, so the
            // shield's appearance stays until a twinkle is cleared.
            if (MainObj != null)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    // sharedMaterial很危险还是改为material算了
                    // 会造成闪烁的原因
                    if ((renders[i] is MeshRenderer ||
                        renders[i] is SkinnedMeshRenderer))
                    {
                        // Written on the per-renderer material instance, not the shared one, so
                        // other entities using the same material are not affected.
                        renders[i].material.SetColor(ShaderIDs._TwinkleColor, color.ToColor());
                    }
                }
            }
        }

        /// <summary>
        /// Switches cartoon and mobile diffuse materials to the death shader and starts its
        /// dissolve clock.
        /// </summary>
        public override void SetDeathEffectShader()
        {
            if (MainObj != null && !Parent.Destorying)
            {
                if (CacheRenderer == null)
                    CacheRenderer = (MainObj as GameObject).GetComponentsInChildren<Renderer>(true);

                Renderer[] renders = CacheRenderer;
                for (int i = 0; i < renders.Length; i++)
                {
                    Renderer render = renders[i];
                    // Matching is by substring of the shader name, so any shader with one of these
                    // strings in its name is replaced.
                    string shadername = render.material.shader.name;
                    if ((render is MeshRenderer || render is SkinnedMeshRenderer) &&
                        (shadername.Contains("CarToonRender") ||
                        shadername.Contains("MobileDiffuse")))
                    {
                        render.material.shader = ShaderManager.Instance().DeathEffectShader;
                        // The dissolve starts from Time.time, so it advances in game time.
                        render.material.SetFloat("_DissolveStartTime", Time.time);
                    }
                }
            }
        }

        /// <summary>
        /// Starts or clears the shield's fresnel and outline layers through the visual behaviour
        /// data, using colors and strengths from misc config.
        /// </summary>
        public override void SetRendererSteadyShieldColor(bool inSteady)
        {
            if(inSteady)
            {
                var bev = Parent.BehaviorData.GetBehaviorData<BattleLogic.BehaviorData_Visual>(9);
                bev.StartFresnelShaderEffect(FresnelAndOutlineLayer.TypeSteadyShield, 9999, 0f,
                    GameData.DataLayer.Instance.miscData.mSteadyShieldRenderData.bodyColorPower, GameData.DataLayer.Instance.miscData.mSteadyShieldRenderData.bodyColor);
                bev.StartOutline(FresnelAndOutlineLayer.TypeSteadyShield, 9999, GameData.DataLayer.Instance.miscData.mSteadyShieldRenderData.outLine, GameData.DataLayer.Instance.miscData.mSteadyShieldRenderData.outLineColor);
                // The flag is set after the layers start and cleared before they are removed.
                inSteadyShieldRender = inSteady;
            }
            else
            {
                inSteadyShieldRender = inSteady;
                var bev = Parent.BehaviorData.GetBehaviorData<BattleLogic.BehaviorData_Visual>(9);
                bev.ClearFresnelShaderEffect(FresnelAndOutlineLayer.TypeSteadyShield);
                bev.ClearOutline(FresnelAndOutlineLayer.TypeSteadyShield);
            }
        }

        /// <summary>
        /// m_fAlphaTime is the alpha being applied; m_fDoAlphaLastTime is the seconds left, and -1
        /// means no fade runs.
        /// </summary>
        float m_fAlphaTime = 1.0f;
        float m_fDoAlphaLastTime = -1;
        /// <summary>
        /// Starts a fade from full alpha that lasts fTime seconds; UpdateLastAlphaEffect drives it.
        /// </summary>
        public override void DoLastAlpha(float fTime)
        {
            m_fAlphaTime = 1.0f;
            m_fDoAlphaLastTime = fTime;
        }

        /// <summary>
        /// Alpha drops by frame time from 1 and is held at 0.5; with fTime 2, it reaches 0.5 after
        /// half a second, and the last value stays applied after the timer ends until ClearAlpha.
        /// </summary>
        private void UpdateLastAlphaEffect()
        {
            if (m_fDoAlphaLastTime > 0)
            {
                m_fDoAlphaLastTime -= Time.deltaTime;
                m_fAlphaTime -= Time.deltaTime;
                if (m_fAlphaTime <= 0.5)
                    m_fAlphaTime = 0.5f;
                DoParentAlpha(m_fAlphaTime);
            }

        }

        /// <summary>
        /// Works on the avatar's render list rather than CacheRenderer; null entries are logged and
        /// skipped.
        /// </summary>
        public override void DoParentAlpha(float fValue)
        {
            Color color = GameData.UseColor.black.ToColor();
            Material tempMaterial = null;
            var renders = (Parent.Avatar as CLSAvatar).GetRenderList();
            for (int i = 0; i < renders.Count; i++)
            {
                if (renders[i]==null)
                {
                    LSLog.LogError("DoParentAlpha no render");
                    continue;
                }
                tempMaterial = renders[i].material;
                if (tempMaterial.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader || tempMaterial.shader == ShaderManager.Instance().CarToonRenderSubUV)
                {
                    SetShaderAlphaParam(tempMaterial, fValue);
                }
                // Any material with a color property gets the alpha, while only cartoon shaders
                // also get their blend mode switched.
                if (tempMaterial.HasProperty(ShaderIDs._Color))
                {
                    color = tempMaterial.color;
                    color.a = fValue;
                    renders[i].material.color = color;
                }
            }
            Parent.ResetRenderQueue();
        }

        /// <summary>
        /// Below 1 the material uses standard alpha blending (SrcAlpha, OneMinusSrcAlpha); at 1 or
        /// above it switches to One, Zero and overwrites what is behind it.
        /// </summary>
        private void SetShaderAlphaParam(Material mat, float fValue)
        {
            int _SrcBlendID = ShaderIDs._SrcBlend;
            int _DstBlendID = ShaderIDs._DstBlend;
            if (fValue < 1.0f)
            {
                mat.SetFloat(_SrcBlendID, (float)BlendMode.SrcAlpha);
                mat.SetFloat(_DstBlendID, (float)BlendMode.OneMinusSrcAlpha);

            }
            else
            {
                mat.SetFloat(_SrcBlendID, (float)BlendMode.One);
                mat.SetFloat(_DstBlendID, (float)BlendMode.Zero);
            }
        }

        /// <summary>
        /// Stops any running fade and sets the avatar's materials back to full alpha.
        /// </summary>
        public override void ClearAlpha()
        {
            m_fAlphaTime = 1.0f;
            m_fDoAlphaLastTime = -1;
            DoParentAlpha(1.0f);
        }

        /// <summary>
        /// Tilts the missile around z to match its velocity when the launch config asks for it.
        /// </summary>
        public override void RotateToVelDirection()
        {
            if (MainObj == null) return;
            var msvBehavior = Parent.Behavior as LSMissileBehavior;
            if (msvBehavior == null || !msvBehavior.MissileLaunch.m_bRotateToVel) return;
            Vector3 vel = LSDataHelper.LSVector2U3DVector(Parent.Transform.Vel).ToVector3();
            // Uses the absolute x because left and right are handled by facing; a velocity of (-3,
            // 3) gives 45 degrees, and (3, -3) gives -45.
            float angle = Mathf.Atan2(vel.y, Mathf.Abs(vel.x)) * 180 / Mathf.PI;
            Quaternion q = (MainTrans as Transform).localRotation;
            Vector3 e = q.eulerAngles;
            e.z = angle;
            q.eulerAngles = e;
            (MainTrans as Transform).localRotation = q;
        }

        /// <summary>
        /// Undoes the slink state: full height clip, shadow on, HUD shown, then the flag cleared.
        /// </summary>
        public override void ClearSlinkState()
        {
            if (!IsSlink)
            {
                return;
            }
            else
            {
                SetHeightClip(1.0f);
                Parent.ShadowComp.SetRender(true);
                if (!((Parent.HudComp as CLSHudComp).TransHud).gameObject.activeSelf)
                    ((Parent.HudComp as CLSHudComp).TransHud).gameObject.SetActive(true);
                IsSlink = false;
            }
        }

        /// <summary>
        /// Derives a height clip from where the entity's ground point appears vertically on screen.
        /// </summary>
        public override void SetHeightClipByPos()
        {
            Vector3 pos = GetU3DPos().ToVector3();
            pos.y = 0;
            Vector2 screenPos = (LSSingleton<CameraManager>.Instance as CCameraManager).WorldToScreenPoint(ref pos, false);
            screenPos.x = screenPos.x / UnityEngine.Camera.main.pixelWidth;
            screenPos.y = screenPos.y / UnityEngine.Camera.main.pixelHeight;
            // Screen height 0..1 maps to -1..1 and is then negated: a point three quarters up
            // gives 0.5 and a clip of -0.5, and the screen centre gives 0.
            float newClip = (screenPos.y - 0.5f) * 2;
            SetHeightClip(newClip * -1f);
        }

        /// <summary>
        /// Writes _HeightClip through property blocks on active skinned and mesh renderers under
        /// the model; inactive children are not included.
        /// </summary>
        public override void SetHeightClip(float _clip)
        {
            if (ModelObj == null)
                return;
            SkinnedMeshRenderer[] skinnedMeshRenderers = (ModelObj as GameObject).GetComponentsInChildren<SkinnedMeshRenderer>();
            int count = skinnedMeshRenderers.Length;
            for (int i = 0; i < count; ++i)
            {
                skinnedMeshRenderers[i].GetPropertyBlock(m_matPro);
                m_matPro.SetFloat("_HeightClip", _clip);
                skinnedMeshRenderers[i].SetPropertyBlock(m_matPro);
            }
            MeshRenderer[] meshRenderers = (ModelObj as GameObject).GetComponentsInChildren<MeshRenderer>();
            count = meshRenderers.Length;
            for (int i = 0; i < count; ++i)
            {
                meshRenderers[i].GetPropertyBlock(m_matPro);
                m_matPro.SetFloat("_HeightClip", _clip);
                meshRenderers[i].SetPropertyBlock(m_matPro);
            }
        }

        /// <summary>
        /// Replaces the model with a copy of another template's model under the same main object;
        /// returns false only when that template's asset is not cached.
        /// </summary>
        public override bool ShapeShifting(int nTplID)
        {
            EntityTplData entityTplData = DataLayer.Instance.entityTempData.GetEntityTempByID(nTplID);

            if (entityTplData != null)
            {
                Parent.TemplateID = nTplID;//仅好孩子的陪伴者会改变模板的ID
                // The current model and box are hidden, not destroyed, so ResumeShapeShifting can
                // show the original again.
                if ((ModelObj as GameObject).GetCustomActive())
                    (ModelObj as GameObject).SetCustomActive(false);

                if (BoxObj.GetCustomActive())
                    BoxObj.SetCustomActive(false);

                Object obj = JalreRia.AssetManager.globalAssetManager.UseCachedObj(entityTplData.strMainAssetID);
                if (obj == null)
                {
                    LSLog.LogWarning(ToString() + ":" + AttrName.AssetID + "'s asset is null!" + nTplID.ToString());
                    return false;
                }
                JalreRia.AssetManager.AddToUsedAssets(this, entityTplData.strMainAssetID);
                // A temporary full instance is created only to copy its model child and is
                // destroyed below.
                GameObject tmpObj = Object.Instantiate(obj) as GameObject;
                m_nScale = entityTplData.nScale;

                if (entityTplData.GetModelName() != null)
                {
                    Transform tfModel = tmpObj.transform.Find(entityTplData.GetModelName());
                    if (tfModel == null)
                        LSLog.LogError("not find model TplID:" + nTplID.ToString());
                    else
                    {
                        // The copied model is reparented under the main transform at zero offset
                        // and unit scale.
                        ModelObj = Object.Instantiate(tfModel.gameObject);
                        Transform trans = (ModelObj as GameObject).transform;
                        trans.SetParent(MainTrans as Transform);
                        trans.localPosition = Vector3.zero;
                        trans.localScale = Vector3.one;

                        if ((ModelObj as GameObject).GetComponent<AnimationEvent>() == null)
                            (ModelObj as GameObject).AddComponent<AnimationEvent>();

                        // Tracked for destruction in ResumeShapeShifting or Destroy.
                        m_objListDelTemp.Add(ModelObj as GameObject);
                    }
                }
                // The animator and controller follow the new model before layers are set.
                animator = ModelTrans.GetComponent<Animator>();
                CheckAniCtrl(entityTplData.GetBattleAniName(), entityTplData.GetNoBattleAniName());
                LSSingleton<AbstractVisual.LSVisualhelper>.Instance.SetLayer("Character", MainObj);
                LSSingleton<AbstractVisual.LSVisualhelper>.Instance.SetLayer("AttackBox", BoxObj);

                // The temporary instance is no longer needed after the model copy is taken.
                GameObject.Destroy(tmpObj);

                (Parent.Avatar as CLSAvatar).ShapeShifting(entityTplData);

                SetRender(true);

                (MainTrans as Transform).localScale = Vector3.one;

                // An effect visual on this component is told to reattach, since effects may follow
                // nodes of the replaced model.
                var cur = this.GetComponent<LSEffectVisual>();
                if (cur != null)
                {
                    (cur as CLSEffectVisual).ChangeParent();
                }
            }
            // Returns true also when the template ID is unknown and nothing changed.
            return true;
        }

        /// <summary>
        /// Switches back to the model of the given template found under the main object and
        /// destroys all shapeshift copies.
        /// </summary>
        public override bool ResumeShapeShifting(int nTplID)
        {
            EntityTplData entityTplData = DataLayer.Instance.entityTempData.GetEntityTempByID(nTplID);

            if (entityTplData != null)
            {
                m_nScale = entityTplData.nScale;
                if (entityTplData.GetModelName() != null)
                {
                    if (MainObj != null)
                    {
                        // Instantiated copies carry a "(Clone)" suffix in their name, so Find by
                        // the template's model name locates the original child.
                        Transform tfModel = (MainObj as GameObject).transform.Find(entityTplData.GetModelName());
                        if (tfModel == null)
                            LSLog.LogError("not find model TplID:" + nTplID.ToString());
                        else
                        {
                            ModelObj = tfModel.gameObject;

                            if (!(ModelObj as GameObject).GetCustomActive())
                                (ModelObj as GameObject).SetCustomActive(true);
                        }
                    }
                }
                animator = ModelTrans.GetComponent<Animator>();
                CheckAniCtrl(entityTplData.GetBattleAniName(), entityTplData.GetNoBattleAniName());
                (Parent.Avatar as CLSAvatar).ResumeShapeShifting(entityTplData);

                // For the local entity, visibility follows whether it is alive.
                if (Parent == Parent.EntityWorld.EntitySelf)
                    Parent.SetRender(Parent.Attribute.IsAlive);
                (MainTrans as Transform).localScale = Vector3.one;

                var cur = this.GetComponent<LSEffectVisual>();
                if (cur != null)
                {
                    (cur as CLSEffectVisual).ChangeParent();
                }
            }
            // Copies are destroyed even when the template lookup failed.
            for (int i = m_objListDelTemp.Count - 1; i >= 0; i--)
            {
                if (m_objListDelTemp[i] != null)
                    GameObject.Destroy(m_objListDelTemp[i]);
            }
            m_objListDelTemp.Clear();
            return true;
        }

        /// <summary>
        /// The initial scale ratio as a float: 10000 gives 1.0.
        /// </summary>
        public float GetScaleRatio()
        {
            return ((float)Parent.Transform.nInalScaleRatio / 10000);
        }

        /// <summary>
        /// Entity scale times initial ratio as floats: 12000 and 10000 give 1.2.
        /// </summary>
        public float GetChangeScaleRatio()
        {
            return ((float)Parent.EntityScaleComp.EntityScale / 10000 * ((float)Parent.Transform.nInalScaleRatio / 10000));
        }

        /// <summary>
        /// nodePath is relative to the main transform; a path that does not resolve is ignored.
        /// </summary>
        public override void SetChildNodeActive(bool active, string nodePath)
        {
            if (MainObj == null || MainTrans == null)
                return;
            Transform cur = (MainTrans as Transform).Find(nodePath);
            if (cur != null)
            {
                cur.gameObject.SetActive(active);
            }
        }

        public override void SetLocalEulerAngles(LVector3 vec3)
        {
            (MainTrans as Transform).localEulerAngles = vec3.ToVector3();
        }

        /// <summary>
        /// True when the named video asset is loaded in the asset layer; an empty name returns
        /// false.
        /// </summary>
        public override bool CheckVideoAsset(string strVideoAsset)
        {
            if (string.IsNullOrEmpty(strVideoAsset))
            {
                return false;
            }
            return (JalreRia.WorldManager.Instance().GetLayer<JalreRia.AssetLayer>().GetManager().IsAssetLoaded(strVideoAsset));
        }

        /// <summary>
        /// Plays a cached clip on the camera manager's shared VideoPlayer and registers it for
        /// release in Destroy; returns false when the name is empty or the clip is not cached.
        /// </summary>
        public override bool PlayVideoStart(string strVideoAsset)
        {
            if (string.IsNullOrEmpty(strVideoAsset))
            {
                return false;
            }
            UnityEngine.Video.VideoPlayer videoPlayer = (LSSingleton<CameraManager>.Instance as CCameraManager).VideoPlayer;
            Object obj = JalreRia.AssetManager.globalAssetManager.UseCachedObj(strVideoAsset);
            if (obj != null)
            {
                JalreRia.AssetManager.AddToUsedAssets(this, strVideoAsset);
                videoPlayer.source = VideoSource.VideoClip;
                videoPlayer.clip = obj as VideoClip;
                videoPlayer.Play();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the shared VideoPlayer, whatever clip it is playing.
        /// </summary>
        public override void PlayVideoEnd()
        {
            UnityEngine.Video.VideoPlayer videoPlayer = (LSSingleton<CameraManager>.Instance as CCameraManager).VideoPlayer;
            videoPlayer.Stop();
        }


        /// <summary>
        /// Shows a world-space path through the given points, creating the LineRenderer on first
        /// use.
        /// </summary>
        public override void DrawLine(List<LSVector> posList)
        {
            if (line == null)
            {
                var go = new GameObject("renderline");
                line = go.AddComponent<LineRenderer>();
                line.positionCount = 15;
                line.material = new Material(Shader.Find("UI/Default"));
                line.startColor = new Color(1, 0, 0, 0.5f);
                line.endColor = new Color(1, 0, 0, 0.5f);
                line.useWorldSpace = true;
                line.startWidth = 0.04f;
                line.endWidth = 0.04f;
            }

            line.enabled = true;
            // The point count follows the list, replacing the initial count of 15.
            line.positionCount = posList.Count;
            for (int i = 0; i < posList.Count; i++)
            {
                line.SetPosition(i, GameData.LSDataHelper.LSVector2U3DVector(posList[i]).ToVector3());
            }
        }

        //拉伸效果
        public override void SetStretchParticlePath(string particlePath)
        {
            // Finds the particle node by path under the main object and collapses its x scale to
            // 0, so it stays invisible until SetParticleScale stretches it.
            if (MainObj != null)
            {
                Transform tf = (MainObj as GameObject).transform;
                if (tf != null)
                {
                    Transform particleNode = tf.Find(particlePath);
                    if (particleNode != null)
                    {
                        stretchParticle = particleNode.GetComponent<ParticleSystemRenderer>();
                        Vector3 oldScale = stretchParticle.transform.localScale;
                        stretchParticle.transform.localScale = new Vector3(0, oldScale.y, oldScale.z);
                    }
                }
            }
        }

        //拉伸锚点
        public override void SetStretchEffectAnchor(float anchor)
        {
            // The pivot x sets where the particle stretches from.
            stretchParticle.pivot = new Vector3(anchor , 0, 0);
        }

        /// <summary>
        /// 设置特效迸发器的Scale大小
        /// </summary>
        public override void SetParticleScale(int scale)
        {
            if (stretchParticle != null && stretchParticle.transform != null && !Parent.Destorying)
            {
                Vector3 oldScale = stretchParticle.transform.localScale;
                // Scale uses 10000 as 1.0 on x only: 5000 gives 0.5, and y and z are kept.
                stretchParticle.transform.localScale = new Vector3(scale / 10000.0f, oldScale.y, oldScale.z);
            }
        }

        /// <summary>
        /// Returns null for a null or empty name or one not cached.
        /// </summary>
        public Transform GetTransformCach(string transName)
        {
            Transform trans = null;
            if(!string.IsNullOrEmpty(transName))
            {
                transCach.TryGetValue(transName, out trans);
            }
            return trans;
        } 
        public void CachTransform(string transName, Transform trans)
        {
            // The first transform stored under a name is kept; later ones are ignored.
            if(!string.IsNullOrEmpty(transName) && trans != null)
            {
                if(!transCach.ContainsKey(transName))
                {
                    transCach.Add(transName, trans);
                }
            }
        }

        /// <summary>
        /// The dictionary is taken by reference, so later CachTransform calls and the Clear in Init
        /// or InitOnGetFromPool also change the caller's dictionary.
        /// </summary>
        public void SetCachTransfrom(Dictionary<string,Transform> transDic)
         {
            transCach = transDic;
         }

         /// <summary>
         /// Sets hit rim values on every mesh renderer and on skinned renderers with a cartoon
         /// shader.
         /// </summary>
         public override void SetFresnelShaderEffect(float rim, float power, LColor color)
         {
             if(MainObj != null)
             {
                Renderer[] renders = CacheRenderer;

                for (int i = 0; i < renders.Length; ++i)
                {
                    Material mat = renders[i].material;
                    Shader shaderUse = mat.shader;
                    if (renders[i] is MeshRenderer || (renders[i] is SkinnedMeshRenderer &&
                        (shaderUse == ShaderManager.Instance().CarToonRenderNewLiHuiShader ||
                        shaderUse == ShaderManager.Instance().CarToonRenderSubUV)))
                    {
                        mat.SetFloat(ShaderIDs._BeHitEffectRim, rim);
                        mat.SetFloat(ShaderIDs._BeHitEffectRimPower, power);
                        mat.SetColor(ShaderIDs._BeHitEffectRimColor, color.ToColor());
                    }
                }
             }
         }

        //材质重建效果 设置shaderProperty
         public override void ShowReviveEffect()
         {
            // Starts the revive effect on every renderer under the main object, inactive ones
            // included, by enabling the shader keyword and writing fixed parameters.
            var curTransform = MainTrans as Transform;
            if (curTransform == null)
            {
                return;
            }

            var renderers = curTransform.GetComponentsInChildren<Renderer>(true);
            if(renderers == null)
            {
                return;
            }

            // Real time since startup is used, so the effect keeps its clock independent of time
            // scale.
            float reboneStartTime = Time.realtimeSinceStartup;
            Vector3 reboneEffectPos = curTransform.position;
            // The effect centre sits one unit above the object's origin.
            reboneEffectPos.y = reboneEffectPos.y + 1;
            for(int i =0; i<renderers.Length; ++i)
            {
                Material reboneMaterial = renderers[i].material;
                if(reboneMaterial != null)
                {
                    // The keyword stays enabled on these material instances after this call.
                    reboneMaterial.EnableKeyword(reboneKeyword);
                    reboneMaterial.SetVector(rebonePosID, reboneEffectPos);
                    reboneMaterial.SetFloat(reboneStartTimeID, reboneStartTime);
                    reboneMaterial.SetFloat(reboneInvSpeedID, 30.0f);
                    reboneMaterial.SetFloat(reboneMaxColorBlendID, 0.7f);
                    reboneMaterial.SetFloat(reboneEdgeID, 1.2f);
                    reboneMaterial.SetColor(reboneColorID, Color.blue);
                    reboneMaterial.SetColor(reboneColor2ID, Color.blue);

                    reboneMaterial.SetFloat(outlineSlashSpeedID, 60.0f);
                    reboneMaterial.SetFloat(outlineSlashDelayID, 0.5f);
                    reboneMaterial.SetColor(outlineSlashColorID, Color.white);
                    
                    reboneMaterial.SetFloat(reboneFadeOutID, 1.0f);
                    reboneMaterial.SetFloat(outlineThicnessOffsetID, 300);
                }
            }
         }

         /// <summary>
         /// Orders two visuals by Unity z of their model transforms; a negative result means this
         /// one has the smaller z.
         /// </summary>
         public override int CompareVisualDepthTo(LSVisual other)
         {
            var selfTransform = ModelTrans;
            var otherTransform = (other as CLSVisual).ModelTrans;

            // If either side has no model, the logic positions' z values are compared instead.
            if (selfTransform == null || otherTransform == null)
            {
                LSVector selfPos = Parent.Transform.Pos;
                return selfPos.z.CompareTo(other.Parent.Transform.Pos.z);
            }

            var selfPos2 = selfTransform.position;
            return selfPos2.z.CompareTo(otherTransform.position.z);
         }
    }
}
