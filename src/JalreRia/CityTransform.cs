/*
 * Links a city entity's fixed-point position, velocity, facing and scale to its Unity game object.
 * Init loads template data and registers for the preload-finished message; OnPreLoadOK then spawns
 * the object, finds the model and animator, and applies the stored position, scale and facing.
 * Each Update moves the position by the scaled velocity, checks the ground grid so that each
 * horizontal axis can be blocked separately, sets the height to the ground, and writes the result
 * to the Unity transform. Most of the visual helpers return early until the object exists.
 */
using System;
using System.Collections.Generic;
using AbstractVisual;
using GameData;
using LSFrameWork;
using UnityEngine;
using Tableload;


namespace JalreRia
{
    public class CityTransform : CityEntityComponent
    {
        /// <summary>
        /// One property block is reused for every renderer when the light direction is written on a
        /// facing change.
        /// </summary>
        private MaterialPropertyBlock m_matPro = null;

        private bool faceRight = true;

        /// <summary>
        /// Each ratio is a fixed-point factor over 10000, applied in FinalVel; at 10000 the axis is
        /// unscaled.
        /// </summary>
        private int velXRatio = 10000;       // 物理速度默认值
        private int velYRatio = 10000;        // 空中运动值
        private int velZRatio = 10000;        // 场景速度缩放比例

        private CityGame game;

        private GameData.EntityTplData tplData;

        private SceneCharacterSort sceneCharacterSort;

        private GameData.PerformTriggerParam param = new GameData.PerformTriggerParam();

        private GameObject _m_mainobj;
        private GameObject m_mainobj
        {
            get { return _m_mainobj; }
            set { _m_mainobj = value; }
        }

        public GameObject MainObj
        {
            get { return m_mainobj; }
        }

        public Transform MainTrans
        {
            get
            {
                if (m_mainobj != null)
                    return m_mainobj.transform;
                else
                    return null;
            }
        }

        private GameObject m_objModel;
        public GameObject ModelObj
        {
            get { return m_objModel; }
        }

        public Transform ModelTrans
        {
            // This dereferences m_objModel directly, so it can only be used after preload has set
            // the model.
            get { return m_objModel.transform; }
        }

        private Animator m_animator;
        public Animator Animator
        {
            get { return m_animator; }
            set { m_animator = value; }
        }

        /// <summary>
        /// Keyed by modifier id. Each value is a ratio over 10000, and RefreshEntityScale
        /// multiplies them together. Key 0 holds the template scale set in Init.
        /// </summary>
        protected Dictionary<int, int> scaleFactors = new Dictionary<int, int>();

        LSVector m_position;
        public LSVector Pos
        {
            get { return m_position; }
            // Setting Pos also moves the Unity object and, for the local player, raises the
            // position trigger. SetFindPathPos changes the stored value without doing either.
            set
            {
                m_position = value;
                SetPos(m_position);
            }
        }

        LSVector m_facedir;
        public LSVector Dir
        {
            get { return m_facedir; }
            // This setter forces a facing refresh even when the side is unchanged, but a zero x
            // still leaves the facing untouched.
            set
            {
                m_facedir = value;
                SetFaceRight(m_facedir, true);
            }
        }

        LSVector m_scale;

        public LSVector Scale
        {
            get { return m_scale; }
            set
            {
                m_scale = value;
                SetScale(m_scale);
            }
        }

        public LSDelegate<bool> OnFaceRightChange;

        public bool FaceRight
        {
            get { return faceRight; }
            // Unlike SetFaceRight, this setter raises OnFaceRightChange but does not flip the
            // model's scale or light.
            set
            {
                if (faceRight == value)
                    return;

                faceRight = value;
                if (OnFaceRightChange != null)
                    OnFaceRightChange(FaceRight);
            }
        }

        public bool EnableGroundBlock = true;

        bool canGoX;
        bool canGoZ;
        protected LSVector vel;
        LSVector finalVel;
        LSVector m_lastPos;
        LSVector m_nextPos;

        public LSVector Vel
        {
            get { return vel; }
            set
            {
                vel = value;
            }
        }

        public LSVector FinalVel
        {
            get
            {
                // Each axis is multiplied by its ratio and divided by 10000: a ratio of 10000
                // leaves the axis unchanged, and 5000 would halve it.
                finalVel.x = vel.x * velXRatio / 10000;
                finalVel.y = vel.y * velYRatio / 10000;
                finalVel.z = vel.z * velZRatio / 10000;

                return finalVel;
            }
        }

        protected long groundHeight;

        protected int gravityScale;

        protected int nInalScaleRatio;

        public override void Init(object obj)
        {
            base.Init(obj);           
            game = WorldManager.Instance().m_CityGame;
            // obj is the entity template ID. When no entity template matches it, monster data for
            // the same ID is parsed instead.
            this.tplData = DataLayer.Instance.entityTempData.GetEntityTempByID((int) obj);
            if (tplData == null)
            {
                tplData = DataLayer.Instance.entityTempData.ParseMonsterData((int) obj);
            }            
            ReversBone = tplData.bReverseBone;

            m_matPro = new MaterialPropertyBlock();

            // GetPhysicsGravity also writes gravityScale, so the default gravity ends up stored
            // there.
            SetGravity(LSDefine.GravityDef);

            // Model spawning waits for this message; until it arrives, MainObj is null.
            RegisterMsg<string>(AbstractVisual.ComponentMsgID.AVT_PreLoad_Finish, OnPreLoadOK);

            m_matPro = new MaterialPropertyBlock();
            // The template scale is registered under modifier 0, so nInalScaleRatio is ready
            // before the first SetScale.
            ModifyModelScale(0, tplData.nScale);
        }

        public override void Update()
        {
            base.Update();

            UpdatePosition();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Releases the assets recorded for this component with AddToUsedAssets.
            AssetManager.UnloadAndRemoveUsedAsset(this);

            OnFaceRightChange = null;

            if (MainObj != null)
                GameObject.Destroy(MainObj);
        }

        private bool loadFinished = false;

        public void OnPreLoadOK(string strAniName)
        {
            // Only the first preload-finished message loads the model; later ones are ignored.
            if (loadFinished)
                return;
            loadFinished = true;

            AssetManager catchAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();

            string strMainAssetID = tplData.strMainAssetID;
            //高清模型替换
            Tableload.StrucCTblBuddy modelBuddy = tablemgr.Instance.g_oTblBuddy.Get(Parent.TemplateID);
            Tableload.StrucCTblModel theModelData = null;
            if (modelBuddy != null)
            {
                theModelData = tablemgr.Instance.g_oTblModel.Get(modelBuddy.m_nModelID);
            }


            // UI copies of characters use the high-detail asset when the model table lists one;
            // otherwise the template's asset ID is kept.
            if (Parent.IsUIEntity && modelBuddy != null && Parent.IsCharacter && theModelData != null && !string.IsNullOrEmpty(theModelData.m_strMainAssetID_High))
            {
                strMainAssetID = theModelData.m_strMainAssetID_High;
            }

            catchAssetManager.LoadAssetObject(strMainAssetID, (str, asset) =>
            {
                UnityEngine.Object obj = asset;

                if (obj == null)
                {
                    // A jump point with no asset still completes its post-preload setup. Any other
                    // entity logs the missing asset and is left without a visual.
                    if (Parent.IsJumpPoint)
                    {
                        Parent.PreloadPostInit();
                    }
                    else
                    {
                        LSLog.LogError("LSVisual OnPreloadOK not find asset:" + strMainAssetID);
                    }

                    return;
                }

                AssetManager.AddToUsedAssets(this, str);

                Vector3 vPos = LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos).ToVector3();

                m_mainobj = PoolManager.Instance()
                    .Spawn(strMainAssetID, obj, vPos, PoolNames.lsVisual);

                // If the pool cannot spawn the object, it is instantiated directly at the same
                // position and an error is logged.
                if (m_mainobj == null)
                {
                    vPos = LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos).ToVector3();
                    m_mainobj = UnityEngine.Object.Instantiate(obj, vPos, Quaternion.identity) as GameObject;
                    Debug.LogError("缓冲池中不存在的对象资源ID:" + strMainAssetID);
                }
                // Only characters and kind 11 get the sorting component, and SetZRenderQ uses it
                // for characters.
                if (Parent.IsCharacter || Parent.Kind == 11)
                {
                    if (sceneCharacterSort == null)
                        sceneCharacterSort = MainObj.AddComponent<SceneCharacterSort>();
                }

                AvatarTemplate avataData = DataLayer.Instance.avaterData.GetAvatarInfoById(Parent.FashionAvatarID);
                // When the entity has fashion avatar data, the base object is hidden.
                if (null != avataData)
                {
                    m_mainobj.SetActive(false);
                }

                if(Parent.IsLocalPlayer)
                {
                    if(game.city.CurScene.mapType == eMapType.City3D)
                    {
                        game.city.CurScene.ResetPlayerFace(Parent);
                    }
                }

                //设置每个Obj在渲染管线中所处的层
                if (Parent.IsUIEntity)
                {
                    // UI copies render on the UICharacter layer and scene entities on the
                    // Character layer; the name suffix tells the two apart in the hierarchy.
                    m_mainobj.name = m_mainobj.name + "_UI";
                    SetLayer(m_mainobj, "UICharacter", true);
                }             
                else
                {
                    m_mainobj.name = m_mainobj.name + "_City";
                    SetLayer(m_mainobj, "Character", true);
                }

                // Heroes and pets have a named model child that holds the animator, and UI copies
                // get the same high-detail swap for its name.
                if (Parent.Kind == (int) eEntityKind.EK_Hero ||Parent.Kind == (int) eEntityKind.EK_Pet)
                {
                    Tableload.StrucCTblBuddy modelBuddy2 = tablemgr.Instance.g_oTblBuddy.Get(tplData.nTemplateID);
                    Tableload.StrucCTblModel theModelData2 = tablemgr.Instance.g_oTblModel.Get(modelBuddy2.m_nModelID);
                    String strModelName = tplData.GetModelName();

                    if (Parent.IsUIEntity && theModelData2 != null && !string.IsNullOrEmpty(theModelData2.m_strModelName_High))
                    {
                        strModelName = theModelData2.m_strModelName_High;
                    }

                    if (!string.IsNullOrEmpty(strModelName))
                    {
                        Transform modelTrans = m_mainobj.transform.Find(strModelName);

                        if (modelTrans != null)
                        {
                            m_objModel = modelTrans.gameObject;
                        }
                        else
                        {
                            LSLog.LogError(string.Format("组件命名错误: {0} 下面没有找到ModelName 为：{1} 的节点",m_mainobj,strModelName));
                            m_objModel = m_mainobj;
                        }

                        // When the named model node was not found, m_objModel falls back to the
                        // main object here.
                        if (m_objModel.GetComponent<AnimationEvent>() == null)
                            m_objModel.AddComponent<AnimationEvent>();

                        // A node named after the model with the suffix "_box" is hidden if
                        // present.
                        Transform boxTrans = m_mainobj.transform.Find(strModelName + "_box");
                        if (boxTrans != null)
                        {
                            boxTrans.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        m_objModel = m_mainobj;
                    }

                    m_animator = m_objModel.GetComponent<Animator>();
                    if (m_animator != null )
                    {
                        // Hero and pet animators keep animating off screen, and the controller
                        // named by the preload message is applied.
                        m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

                        ResetAniCtrl(strAniName);
                    }
                    else
                    {
                        LSLog.LogError("场景中预加载角色的动画组件空,物件名称:" + (m_objModel as GameObject).name);
                    }
                }

                // Position, scale and facing may have been set before the object existed, so the
                // stored values are applied now. Facing is forced so that the scale sign and the
                // light match.
                SetPos(Parent.Transform.Pos);
                SetScale(Parent.Transform.Scale);
                SetFaceRight(Parent.Transform.Dir, true);

                if (Parent.Kind == (int) eEntityKind.EK_Item || Parent.Kind == (int) eEntityKind.EK_JumpPoint)
                {
                    // Items and jump points move to the base scene layer, and their animators use
                    // CullUpdateTransforms.
                    LSSingleton<LSVisualhelper>.Instance.SetLayer("BaseScene", m_mainobj);

                    m_animator = m_mainobj.GetComponent<Animator>();
                    if(m_animator != null)
                       m_animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
                }

                // Post-init runs last, once the object, its layers and its transform are in place.
                Parent.PreloadPostInit();

                Parent.CheckEntityEnable();

                SetDoEventReturnFlag(false);
            });
        }

        public virtual void UpdatePosition()
        {
            // The pre-move position is kept so the ground test can check the segment from
            // m_lastPos to m_nextPos.
            m_lastPos = m_position;
            // Vertical velocity is dropped every frame; height comes only from the ground under
            // the entity.
            vel.y = 0;
           

            if (vel.IsZero())
                return;
   
            // vel is replaced by its scaled value, so the ratios also change the stored velocity.
            vel = FinalVel;
            //预判位置
            m_nextPos = m_position + FinalVel*Time.deltaTime;


            if (m_position != m_nextPos)
            {
                canGoX = true;
                canGoZ = true;

                if (EnableGroundBlock)
                {
                    // TestCanGo reports each axis separately, so an obstacle along x still lets
                    // the entity slide along z.
                    game.GroundPickManager.TestCanGo(ref m_lastPos, ref m_nextPos, out canGoX, out canGoZ);
                    groundHeight = game.GroundPickManager.CalculatePointHeight(ref m_nextPos);

                    // When the ground height is above 1000 and the predicted y is below it, both
                    // axes are blocked.
                    if (groundHeight > 1000 && m_nextPos.y < groundHeight)
                    {
                        canGoX = false;
                        canGoZ = false;
                    }
                }

                if (canGoX)
                {
                    m_position.x = m_nextPos.x;
                }

                if (canGoZ)
                {
                    m_position.z = m_nextPos.z;
                }

                m_position.y = m_nextPos.y;

                // After the move, y is set to the ground height at the accepted position.
                groundHeight = game.GroundPickManager.CalculatePointHeight(ref m_position);

                m_position.y = groundHeight;

                SetPos(m_position);
                // Walking into a door's or an NPC's area on the pick grid triggers it.
                game.GroundPickManager.CheckGroundEntity(Parent);

                // Listeners receive the new position in Unity space together with the entity.
                Global.Messenger.Broadcast<object, object, DgMsgID>(DgMsgID.AVT_VisualMove, LSDataHelper.LSVector2U3DVector(m_position), Parent, DgMsgID.AVT_VisualMove);

            }
        }

        #region 相关控制方法

        public void SetPos(LSVector pos)
        {
            if (MainTrans != null)
            {
                // Jump points with jump-point template data are placed at their template offset
                // from the logical position.
                if (Parent.IsJumpPoint && tplData is GameData.JumpPointTplData)
                {
                    JumpPointTplData jumpPointTplData = tplData as JumpPointTplData;

                    MainObj.transform.position = (jumpPointTplData.vecOffsetPos + LSDataHelper.LSVector2U3DVector(pos)).ToVector3();
                }
                else
                    MainTrans.position = LSDataHelper.LSVector2U3DVector(pos).ToVector3();

                // Every position write for the local player broadcasts the scene ID, x and z as a
                // perform trigger. The parameter object and its three-slot array are reused across
                // writes.
                if (Parent.IsLocalPlayer)
                {
                    param.type = PerformTriggerType.MapId_MapX_MapY;
                    if (param.paramList == null)
                    {
                        param.paramList = new object[3];
                    }

                    param.paramList[0] = WorldManager.Instance().m_CityGame.city.CurScene.SceneID;
                    param.paramList[1] = pos.x;
                    param.paramList[2] = pos.z;

                    Global.Messenger.Broadcast(DgMsgID.ACT_PerformTriggered, param);
                }
            }
        }

        public void SetFindPathPos(LSVector pos)
        {
            m_position = pos;
        }

        public void SetVelAndDir(LSVector speed, bool changeFace = true)
        {
            // Setting Vel only stores it; UpdatePosition applies it on the next Update.
            Vel = speed;
            if (changeFace)
            {
                SetFaceRight(Vel, false);
            }
        }

        public void SetFaceRight(LSVector vecDir, bool forceUpdate = false)
        {
            // On City3D maps the direction is first passed through the game's
            // RevertRotateJoyStickAxis, and facing is decided from the x of the result.
            if (game.city.CurScene.mapType == eMapType.City3D)
            {
                LSVector vec = game.RevertRotateJoyStickAxis(vecDir);
                // A zero x keeps the current facing.
                if (vec.x == 0) return;
                // A negative x sets faceRight to true; for example, x = -3 gives true and x = 3
                // gives false.
                bool face = vec.x < 0;
                // forceUpdate reapplies the scale flip and the light direction even when the side
                // has not changed.
                if ((faceRight != face) || forceUpdate)
                {
                    faceRight = face;
                    if (OnFaceRightChange != null)
                        OnFaceRightChange(FaceRight);

                    OnFaceRight(faceRight);
                }
            }
            else
            {
                if (vecDir.x == 0) return;
                bool face = vecDir.x < 0;
                if ((faceRight != face) || forceUpdate)
                {
                    faceRight = face;
                    if (OnFaceRightChange != null)
                        OnFaceRightChange(FaceRight);

                    OnFaceRight(faceRight);
                }
            }
            
        }

        public void SetRotatetionY(float angleY)
        {
            if (MainObj == null)
                return;

            // Only the yaw is replaced; the other Euler angles are kept.
            Vector3 rot = MainTrans.rotation.eulerAngles;
            rot.y = angleY;
            MainTrans.rotation = Quaternion.Euler(rot);
        }

        public void OnFaceRight(bool right)
        {
            if (MainObj == null)
                return;

            // Entities flagged with reversed bones flip the opposite way.
            if (this.Parent.Transform.ReversBone)
                right = !right;

            Vector3 scale = MainTrans.localScale;
            float x = MainTrans.localScale.x;

            // The sign of scale x encodes facing: positive for right, negative for left, with the
            // magnitude unchanged.
            scale.x = right ? Math.Abs(x) : -Math.Abs(x);
            MainTrans.localScale = scale;

            OnFaceRightChangeCartoonRenderLightDirection(right);
        }

        void OnFaceRightChangeCartoonRenderLightDirection(bool bFaceRight)
        {
            // Only heroes and monsters adjust their light, and only on renderers whose shader is
            // named Custom/CarToonRender.
            if (Parent.Kind == (int) eEntityKind.EK_Hero || Parent.Kind == (int) eEntityKind.EK_Monster)
            {
                if (MainObj != null)
                {
                    Renderer[] render = MainObj.GetComponentsInChildren<Renderer>(true);
                    for (int i = 0; i < render.Length; i++)
                    {
                        if ((render[i] is MeshRenderer || render[i] is SkinnedMeshRenderer) &&
                            (render[i].material.shader.name == "Custom/CarToonRender"))
                        {
                            render[i].GetPropertyBlock(m_matPro);
                            Vector4 v = render[i].material.GetVector("_LightDirection");

                            // A zero light direction is skipped. Otherwise light x is given the
                            // opposite sign to the facing: negative when facing right, positive
                            // when facing left.
                            if (v == Vector4.zero)
                                continue;

                            if (bFaceRight)
                            {
                                v.x = -Mathf.Abs(v.x);
                            }
                            else
                            {
                                v.x = Mathf.Abs(v.x);
                            }

                            m_matPro.SetVector("_LightDirection", v);
                            render[i].SetPropertyBlock(m_matPro);
                        }
                    }
                }
            }
        }

        int nRenderQueue = -1;

        public void SetZRenderQ(int renderQueue)
        {
            if (MainObj == null )
                return;

            // A negative offset is clamped to 0, and repeating the last applied value does
            // nothing.
            renderQueue = renderQueue < 0 ? 0 : renderQueue;

            if (renderQueue == nRenderQueue)
                return;

            nRenderQueue = renderQueue;

            Renderer[] render = MainObj.GetComponentsInChildren<Renderer>(true);
            if (render == null)
            {
                return;
            }

            for (int j = 0; j < render.Length; j++)
            {
                if (render[j].GetType() != typeof(SkinnedMeshRenderer) && render[j].GetType() != typeof(MeshRenderer))
                    continue;
                if (render[j].material == null)
                    continue;
                bool isGround = Parent.IsCharacter || Parent.Kind == (int) eEntityKind.EK_Pet;

                // With renderQueue 50, characters and pets get 2050 and their sorter 2051. Other
                // entities get 3000 if the shader's queue is 3000 or more, and 2150 otherwise.
                int nQ = isGround
                    ? 2000 + renderQueue
                    : (render[j].material.shader.renderQueue >= 3000 || isGround ? 3000 : 2100 + renderQueue);
                render[j].material.renderQueue = nQ;

                if (isGround)
                {
                    sceneCharacterSort.SetRenderQueue(nQ + 1);
                }
            }
        }

        public void ResetRenderQueue()
        {
            // Clearing the cached value makes the next SetZRenderQ apply its value even if it has
            // not changed.
            nRenderQueue = -1;
        }

        public int GetPhysicsGravity(int g)
        {
            long nGravity = g * 10;
            // The gravity value is computed in long as g times 10 times LSDefine.PhysicsGravity,
            // divided by 10000 twice, then cast to int.
            nGravity = nGravity * LSDefine.PhysicsGravity / 10000 / 10000;
            gravityScale = (int) nGravity;

            if (LSDefine.LS_FRAME_RATE == 30)
            {
                return gravityScale;
            }

            return (int) (gravityScale);
        }

        public void SetGravity(int g)
        {
            gravityScale = GetPhysicsGravity(g);
        }

        public virtual void ModifyModelScale(int modifier, int ratio)
        {
            // A modifier id that is already present is replaced, not compounded.
            if (scaleFactors.ContainsKey(modifier))
            {
                scaleFactors[modifier] = ratio;
            }
            else
            {
                scaleFactors.Add(modifier, ratio);
            }

            RefreshEntityScale();
        }

        public virtual void ClearModelScale(int modifyer)
        {
            if (scaleFactors.ContainsKey(modifyer))
            {
                scaleFactors.Remove(modifyer);
            }

            RefreshEntityScale();
        }

        public virtual void RefreshEntityScale()
        {
            int ratio = 10000;

            var it = scaleFactors.GetEnumerator();

            int randIndex = 0;

            while (it.MoveNext())
            {
                // Factors multiply as fixed-point ratios: with {0: 12000, 1: 5000}, 10000 becomes
                // 12000, then 12000*5000/10000 = 6000.
                ratio *= it.Current.Value;
                ratio /= 10000;

                randIndex++;
            }

            // SetScale and GetChangeScaleRatio use this value; 10000 means unscaled.
            nInalScaleRatio = ratio;
        }

        public float GetChangeScaleRatio()
        {
            return nInalScaleRatio/10000f;
        }

        public void SetScale(LSVector scale)
        {
            if (MainTrans != null)
            {
                // Jump points ignore the logical scale and the modifiers and use the template's
                // uniform scale instead.
                if (Parent.IsJumpPoint && tplData is JumpPointTplData)
                {
                    JumpPointTplData jumpPointTplData = tplData as JumpPointTplData;
                    MainTrans.localScale = jumpPointTplData.fJumpScale*Vector3.one;
                }
                else
                {
                    // The logical scale is multiplied by the combined ratio over 10000, so a ratio
                    // of 6000 gives 60% of the size.
                    var newScale = (scale*(long)nInalScaleRatio/10000);
                    var temp = LSDataHelper.LSVector2U3DVector(newScale).ToVector3();
                    MainTrans.localScale = temp;
                }
            }
        }

        public List<Vector4> GetMaterialLightVectors()
        {
            List<Vector4> v = new List<Vector4>();

            if (MainObj != null)
            {
                Renderer[] render = MainObj.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < render.Length; i++)
                {
                    // Only renderers using one of the two cartoon shaders from ShaderManager are
                    // read, giving one vector per matching renderer in hierarchy order.
                    if ((render[i] is MeshRenderer || render[i] is SkinnedMeshRenderer) &&
                        (render[i].material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader||
						render[i].material.shader == ShaderManager.Instance().CarToonRenderSubUV))
                    {
                        var vec = render[i].material.GetVector(ShaderIDs._FakeLightDir);
                        v.Add(vec);
                    }
                }
            }

            return v;
        }

        public void SetMaterialLightVector(Vector4 v)
        {
            if (MainObj != null)
            {
                Renderer[] render = MainObj.GetComponentsInChildren<Renderer>(true);

                for (int i = 0; i < render.Length; i++)
                {
                    if ((render[i] is MeshRenderer || render[i] is SkinnedMeshRenderer) &&
                        (render[i].material.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader||
						render[i].material.shader == ShaderManager.Instance().CarToonRenderSubUV))
                    {
                        // This writes through each renderer's material rather than through the
                        // shared property block.
                        render[i].material.SetVector(ShaderIDs._FakeLightDir, v);
                    }
                }
            }
        }

        public void SetFakeLight(Vector4 v)
        {
            if (m_matPro != null)
            {
                // Only the property block is changed here. Renderers receive it when a later
                // facing change calls SetPropertyBlock with it.
                m_matPro.SetVector(Shader.PropertyToID("_FakeLightDir"), v);
            }
        }

        #endregion

        public void SetMainObj(GameObject obj)
        {
            // This replaces the main object without any of the preload setup.
            m_mainobj = obj;
        }

        public void SetModelObj(GameObject obj)
        {
            m_objModel = obj;
        }


        public void StopPhysicalTranslate()
        {
            // With vel at zero, UpdatePosition returns early from the next frame onward.
            vel = LSVector.Zero;
        }

        public bool ReversBone { get; set; }

        public void ResetAniCtrl(string strName)
        {
            // A controller is applied only if it is already in the global cache; otherwise the
            // animator keeps its current controller.
            var obj = AssetManager.globalAssetManager.UseCachedObj(strName);
            if (obj != null)
            {
                AssetManager.AddToUsedAssets(this, strName);
                m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                m_animator.runtimeAnimatorController = obj as RuntimeAnimatorController;
            }
        }
    }
}
