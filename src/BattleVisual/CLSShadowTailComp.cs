/*
 * Draws fading afterimages of a skinned character. Start sets a duration in lockstep frames and
 * caches the model's SkinnedMeshRenderers. While enabled, Update bakes each renderer into a new
 * mesh with its own ShadowTail material once every createSpeed seconds of Time.time. Every Update
 * draws each stored ghost while lowering its _Alpha, and destroys the mesh and material after
 * alpha reaches zero. Once the duration has elapsed, no new ghosts are made but existing ones keep
 * fading. The pool reset and Destroy free all remaining meshes and materials immediately.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleLogic;
using JalreRia;
using AbstractVisual;
using GameData;

namespace BattleVisual
{
    //通过放入技能计算 特定技能缩身残影
    public class CLSShadowTailComp : LSShadowTailComp
    {
        /// <summary>
        /// Duration counted in Update calls; Start converts it from milliseconds.
        /// </summary>
        int m_TotalTime = 0;
        Color m_coColor;

        public override void Init(LSGame game, object obj)
        {
            base.Init(game, obj);

            // Each channel is overwritten from miscData below, so white only supplies the starting
            // value.
            m_coColor = VisualExtension.ToColor(UseColor.white);
            Vector3 euler = new Vector3(270, 0, 0);
            // 转换数值  
            m_coColor.r = GameData.DataLayer.Instance.miscData.skill_ShrinkShadowColor.r;
            m_coColor.g = GameData.DataLayer.Instance.miscData.skill_ShrinkShadowColor.g;
            m_coColor.b = GameData.DataLayer.Instance.miscData.skill_ShrinkShadowColor.b;
            m_coColor.a = GameData.DataLayer.Instance.miscData.skill_ShrinkShadowColor.a;
        }

        public override void InitOnGetFromPool(object obj)
        {
        }

        public override void ResetOnRecycleByPool()
        {
            // Removing the current element and stepping k back keeps k at 0, so the loop drains
            // the list from the front.
            for (int k = 0; k < meshList.Count; k++)
            {
                MeshInfo mf = meshList[k];
                meshList.Remove(meshList[k]);
                k--;
                Object.DestroyImmediate(mf._mesh);
                Object.DestroyImmediate(mf._material);
            }
            meshList.Clear();

            skinMeshRender = null;
            previousTime = 0f;
            m_bEnable = false;
            m_CurLastTime = 0;
            m_TotalTime = 0;
            GhostingCounts = 5;
        }

        public override void PreloadPostInit()
        {

        }

        public override void Start(System.Int32 totalTime)
        {
            m_bEnable = true;
            m_CurLastTime = 0;
            // Integer arithmetic truncates: at a frame rate of 30, 2000 ms gives 60 updates and
            // 1010 ms gives 30.
            m_TotalTime = totalTime * LSDefine.LS_FRAME_RATE / 1000;

            // The renderers are cached here and reused by every later Update; ModelObj must be a
            // GameObject.
            this.skinMeshRender = (this.Parent.Visual.ModelObj as GameObject).GetComponentsInChildren<SkinnedMeshRenderer>();

            
            // Ghosts left from an earlier run are dropped with deferred Destroy before the new run
            // begins.
            for (int k = 0; k < meshList.Count; k++)
            {
                MeshInfo mf = meshList[k];
                meshList.Remove(meshList[k]);
                Object.Destroy(mf._mesh);
                Object.Destroy(mf._material);
                k--;
            }

            
        }


        public override void Update()
        {
            //旧模型逐渐消失
            for (int k = 0; k < this.meshList.Count; k++)
            {
                // Graphics.DrawMesh renders only for the current frame, so each ghost is
                // resubmitted on every Update, on the main object's layer.
                Graphics.DrawMesh(this.meshList[k]._mesh, this.meshList[k]._matrix, this.meshList[k]._material, (this.Parent.Visual.MainObj as GameObject).layer);

                float t = 0f;
                if (this.meshList[k]._material.GetFloat("_Alpha") > 0)
                {
                    // Each call subtracts fadeOutSpeed / LS_FRAME_RATE and clamps at 0; for
                    // example, fadeOutSpeed 1 at a rate of 30 removes about 0.033 per update.
                    t = this.meshList[k]._material.GetFloat("_Alpha") - this.fadeOutSpeed / LSDefine.LS_FRAME_RATE;
                    this.meshList[k]._material.SetFloat("_Alpha", t > 0 ? t : 0);
                }
                else
                {
                    // This is reached one Update after alpha is clamped to 0, so the ghost is
                    // drawn once more at zero before it is freed.
                    MeshInfo mf = meshList[k];
                    meshList.Remove(meshList[k]);
                    k--;
                    Object.Destroy(mf._mesh);
                    Object.Destroy(mf._material);
                }
            }

            // Fading above runs even when disabled, so ghosts already made still finish and are
            // cleaned up.
            if (!m_bEnable)
                return;

            m_CurLastTime++;
            if (m_CurLastTime >= m_TotalTime)
            {
                // The creation step below still runs in this final enabled frame; with a duration
                // of 0, one batch is therefore still made.
                m_bEnable = false;
            }

            //新模型逐渐显现
            if (Time.time - this.previousTime >= createSpeed)
            {
                //创建多层残影
                foreach (SkinnedMeshRenderer skinMesh in skinMeshRender)
                {
                    // Each renderer gets its own baked snapshot, and meshList owns the mesh and
                    // material until they fade out or are reset.
                    Mesh meshTemp = new Mesh();
                    MeshInfo mf;
                    mf = new MeshInfo();
                    skinMesh.BakeMesh(meshTemp);
                    mf._mesh = meshTemp;
                    if (skinMesh.transform.lossyScale.x < 0)
                    {
                        Vector3[] v = meshTemp.vertices;
                        for (int i = 0; i < v.Length; i++)
                        {
                            v[i].x = -v[i].x;
                        }
                        mf._mesh.vertices = v;
                        // The bounds are recomputed because the mirrored vertices change the mesh
                        // extent.
                        mf._mesh.RecalculateBounds();
                    }
                    mf._matrix = skinMesh.transform.localToWorldMatrix;
                    // Scales are stored in units of 1/10000: a Scale.x of 20000 with an
                    // EntityScale of 10000 gives 2, which halves the matrix's first row and
                    // removes the entity's scale from the baked pose.
                    float x = this.Parent.Transform.Scale.x / 10000.0f * this.Parent.EntityScaleComp.EntityScale / 10000.0f;
                    float y = this.Parent.Transform.Scale.y / 10000.0f * this.Parent.EntityScaleComp.EntityScale / 10000.0f;
                    float z = this.Parent.Transform.Scale.z / 10000.0f * this.Parent.EntityScaleComp.EntityScale / 10000.0f;
                    mf._matrix.m00 /= x;
                    mf._matrix.m01 /= x;
                    mf._matrix.m02 /= x;

                    mf._matrix.m10 /= y;
                    mf._matrix.m11 /= y;
                    mf._matrix.m12 /= y;

                    mf._matrix.m20 /= z;
                    mf._matrix.m21 /= z;
                    mf._matrix.m22 /= z;
                    mf._pos = skinMesh.transform.position;
                    // A new material is made for each ghost, so each ghost can fade on its own
                    // alpha.
                    mf._material = new Material(WorldManager.Instance().GetLayer<AssetLayer>().GetManager().GetShader("Custom/ShadowTail"));
                   
                    if(this.Parent.Transform.FaceRight == true)
                    {
                        mf._material.SetFloat("_EnableNormal", 0f);
                    }
                    else
                    {
                        mf._material.SetFloat("_EnableNormal", 1f);
                    }
                   
                    meshList.Add(mf);

                    // MeshInfo is a struct, but the copy in meshList holds the same Material
                    // reference, so setting the color after Add still reaches it.
                    mf._material.SetColor("_Color", m_coColor);
                }
                // Restarts the wait of createSpeed seconds before the next batch.
                previousTime = Time.time;
            }
        }


        //Y轴旋转画面 更改角色左右方向正负值
        private float NormalLizeFloat(float x)
        {
            // Values within ±0.01 map to 0; for example, 0.005 gives 0 and -0.3 gives -1.
            if (x>0.01)
            {
                return 1;
            }
            else if (x<-0.01)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Same drain as in the pool reset, but the list and the renderer cache are then
            // dropped.
            for (int k = 0; k < meshList.Count; k++)
            {
                MeshInfo mf = meshList[k];
                meshList.Remove(meshList[k]);
                k--;
                Object.DestroyImmediate(mf._mesh);
                Object.DestroyImmediate(mf._material);
            }
            meshList = null;
            skinMeshRender = null;
        }

        private SkinnedMeshRenderer[] skinMeshRender = null;

        private List<MeshInfo> meshList = new List<MeshInfo>();

        /// <summary>
        /// Seconds of Time.time between ghost batches, read from miscData when the component is
        /// constructed; Range only constrains the Unity inspector.
        /// </summary>
        [Range(1, 10)]
        public float createSpeed = GameData.DataLayer.Instance.miscData.skill_ShrinkCreateSpeed;

        /// <summary>
        /// Alpha lost per LS_FRAME_RATE updates; it is also read once, at construction.
        /// </summary>
        public float fadeOutSpeed = GameData.DataLayer.Instance.miscData.skill_ShrinkFadeTime;

        private float previousTime = 0;

        /// <summary>
        /// Controls only the creation of new ghosts; ghosts that already exist keep fading while it
        /// is false.
        /// </summary>
        private bool m_bEnable = false;

        /// <summary>
        /// Counts enabled updates since Start and is compared with m_TotalTime.
        /// </summary>
        private int m_CurLastTime = 0;

        private int GhostingCounts = 5;

        /// <summary>
        /// One ghost: a baked mesh, its world matrix at bake time with entity scale removed, and a
        /// material it owns.
        /// </summary>
        private struct MeshInfo
        {
            public Mesh _mesh;
            public Matrix4x4 _matrix;
            public Material _material;
            public Vector3 _pos;
        }
    }
}
