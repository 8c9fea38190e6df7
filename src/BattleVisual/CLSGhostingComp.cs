/*
 * Produces afterimage ghosts of a battle character: a fixed pool of hidden mesh copies is built
 * once, then the next copy in a ring is snapped to the character's current pose and faded out over
 * time. PreloadPostInit builds the pool from the avatar's filtered renderers, SetParam (reached
 * through OnGhostEnable) loads distance, interval, lifetime and effect type, and Update emits by
 * travelled distance or elapsed time before DoAlpha fades and hides expired copies. Two static
 * counters, shared by all instances, track how many characters hold each of the two ghost render
 * features on, and a feature is switched off when its counter drops to zero. Pool reuse runs
 * ResetOnRecycleByPool and then InitOnGetFromPool, which recreates the property block cleared on
 * recycle.
 */
using System;
using System.Collections.Generic;
using AbstractVisual;
using BattleLogic;
using BattleVisual;
using GameData;
using JalreRia;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace BattleVisual
{
	/// <summary>
	/// Keeps all its ghost GameObjects under one root created in PreloadPostInit, so destroying
	/// that root releases the whole pool at once.
	/// </summary>
	public class CLSGhostingComp : LSGhostingComp
	{
		public CLSGhostingComp()
		{
		}

		/// <summary>
		/// Walks up from the direct parent and returns the first ancestor whose name contains
		/// "Bone" found while num is 0 to 5; past that the loop climbs to the top without matching,
		/// and the result falls back to the direct parent, which is also the answer when no such
		/// ancestor exists. SetObjMesh uses it to copy a bone's scale onto a link ghost's holder.
		/// </summary>
		private Transform GetParentBone(Transform trans)
		{
			Transform parent = trans.parent;
			int num = 0;
			while (parent != null && (!parent.gameObject.name.Contains("Bone") || num > 5))
			{
				parent = parent.parent;
				num++;
			}
			if (num > 5 || parent == null)
			{
				parent = trans.parent;
			}
			return parent;
		}

		public override void Init(LSGame game, object obj)
		{
			base.Init(game, obj);
			// The `as` casts below leave a feature null when the lookup yields something else,
			// which is why later uses test the features for null.
			AssetManager manager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
			this.m_matPro = new MaterialPropertyBlock();
			this.m_listRenderLink = new List<MeshRenderer>();
			this.m_listRenderSkin = new List<SkinnedMeshRenderer>();
			this.m_shader = manager.GetShader(ShaderName.Ghosting);
			this.m_aerationShader = manager.GetShader(ShaderName.AerationGhosting);
			// m_mat is assigned to every ghost renderer, but each renderer gets its own instance
			// once its .material is read in PreloadPostInit.
			this.m_mat = new Material(this.m_shader);
			this.m_distortMat = new Material(manager.GetShader("Transparent/DistortGhosting"));
			this.drawGhostingFeature = (WorldManager.GetFeature("DrawGhostingFeature") as DrawGhostingFeature);
			this.drawAerationGhostingFeature = (WorldManager.GetFeature("DrawAerationGhostingFeature") as DrawGhostingFeature);
			this.ResetData(obj);
		}

		/// <summary>
		/// Runs from Init and on every pool fetch: recreates the property block cleared during
		/// recycling, restores distance mode and a white tint, and turns emission off; after a
		/// recycle the pool is empty, so SetEnabled(false) has nothing to hide.
		/// </summary>
		private void ResetData(object obj)
		{
			this.m_matPro = new MaterialPropertyBlock();
			this.m_type = GhostringType.Distance;
			this.m_coColor = GameData.UseColor.white.ToColor();
			Vector3 rhs = new Vector3(270f, 0f, 0f);
			this.SetEnabled(false);
		}

		public override void InitOnGetFromPool(object obj)
		{
			this.ResetData(obj);
		}

		/// <summary>
		/// Returns the component to pooled defaults: destroys the ghost hierarchy, drops renderer
		/// references and restores a count of 2, distance and lifetime of 0.5 and the -0.15 z
		/// offset. No ghost can appear again until PreloadPostInit rebuilds the pool.
		/// </summary>
		public override void ResetOnRecycleByPool()
		{
			this.ClearGhosting();
			this.m_renderAll = null;
			this.GhostingCounts = 2;
			this.m_MaxUse = 2;
			this.m_intervalTime = 0f;
			this.m_distance = 0.5f;
			this.m_life = 0.5f;
			this.m_shaderNormal = null;
			this.m_matState = CLSGhostingComp.eMaterialState.eMat_Normal;
			this.m_accumulateTime = 0f;
			this.m_bEnable = false;
			this.m_bEmission = false;
			this.m_nCurrentIdx = 0;
			this.m_vecLastPostion = Vector3.zero;
			this.m_nLastIndx = 0;
			this.m_listRenderLink.Clear();
			this.m_listRenderSkin.Clear();
			this.bPauseGhost = false;
			this.m_matPro = null;
			this.m_ghostZPositionChange = new Vector3(0f, 0f, -0.15f);
		}

		/// <summary>
		/// Builds the ghost pool once per character, returning with an empty pool when the template
		/// is missing or has bNeedGhost false. Otherwise each ghost is an empty object under
		/// rootObj holding one copy per filtered skinned renderer and per filtered mesh renderer,
		/// all hidden until SetObjMesh shows them.
		/// </summary>
		public override void PreloadPostInit()
		{
			this.ClearGhosting();
			EntityTplData entityTempByID = DataLayer.Instance.entityTempData.GetEntityTempByID(base.Parent.TemplateID);
			if (entityTempByID == null)
			{
				return;
			}
			if (!entityTempByID.bNeedGhost)
			{
				return;
			}
			// Pool size and ring size are both set to 5 here, replacing the recycled default of 2.
			this.GhostingCounts = 5;
			this.m_MaxUse = this.GhostingCounts;
			LVector3 vecGhostColor = entityTempByID.vecGhostColor;
			// Template colour channels are 0 to 255 and are scaled to 0 to 1; for example (255,
			// 128, 0) becomes about (1, 0.502, 0).
			this.m_coColor.r = vecGhostColor.x / 255f;
			this.m_coColor.g = vecGhostColor.y / 255f;
			this.m_coColor.b = vecGhostColor.z / 255f;
			this.GetRender();
			string name = (base.Parent.Visual.MainObj as GameObject).name;
			this.rootObj = new GameObject(name + "_ghosting");
			// This quad is the distortion mask for the Motion effect; its collider is removed so
			// it takes no part in physics, and it stays hidden until SetObjMesh enables it at high
			// effect quality.
			GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
			Collider component;
			if (gameObject.TryGetComponent<Collider>(out component))
			{
				UnityEngine.Object.Destroy(component);
			}
			if (gameObject.TryGetComponent<MeshRenderer>(out this.distortMaskRenderer))
			{
				this.distortMaskRenderer.sharedMaterial = this.m_distortMat;
				this.distortMaskRenderer.enabled = false;
			}
			// Read before the loop because InitGhostMaterialProps uses it to decide whether
			// colour-change settings are copied.
			this.isColorChanged = base.Parent.Avatar.IsColorChange();
			for (int i = 0; i < this.GhostingCounts; i++)
			{
				CLSGhostingComp.GhostringObj ghostringObj = new CLSGhostingComp.GhostringObj();
				ghostringObj.matState = CLSGhostingComp.eMaterialState.eMat_Normal;
				ghostringObj.life = this.m_life;
				ghostringObj.currentlife = 0f;
				ghostringObj.isEmitted = false;
				ghostringObj.type = this.m_type;
				GameObject gameObject2 = new GameObject();
				gameObject2.name = (base.Parent.Visual.ModelObj as GameObject).name + "_ghosting";
				gameObject2.transform.SetParent(this.rootObj.transform);
				ghostringObj.entityObject = gameObject2;
				// The mask quad is attached only to the last ghost, at its origin and scaled by 5;
				// SetObjMesh later reparents it to whichever ghost is being emitted.
				if (i == this.GhostingCounts - 1)
				{
					gameObject.transform.SetParent(gameObject2.transform, false);
					gameObject.transform.SetPositionAndRotation(gameObject2.transform.position, Quaternion.AngleAxis(0f, Vector3.forward));
					gameObject.transform.localScale = Vector3.one * 5f;
				}
				// Each skinned source gets a holder at its parent's pose and a child node at its
				// own pose, so baked vertices land where the source is. The Mesh starts empty and
				// is marked dynamic because BakeMesh refills it at every emission.
				for (int j = 0; j < this.m_listRenderSkin.Count; j++)
				{
					string str = (this.m_listRenderSkin[j].sharedMesh == null) ? this.m_listRenderSkin[j].name : this.m_listRenderSkin[j].sharedMesh.name;
					Mesh mesh = new Mesh();
					GameObject gameObject3 = new GameObject();
					gameObject3.name = str + "skin_ghosting(obj)";
					gameObject3.transform.SetParent(gameObject2.transform);
					Transform transform = this.m_listRenderSkin[j].transform;
					gameObject3.transform.SetPositionAndRotation(transform.parent.position, transform.parent.rotation);
					gameObject3.transform.localScale = Vector3.one;
					GameObject gameObject4 = new GameObject();
					gameObject4.name = str + "_ghosting(skin)";
					gameObject4.transform.SetParent(gameObject3.transform);
					MeshRenderer meshRenderer = gameObject4.AddComponent<MeshRenderer>();
					meshRenderer.sharedMaterial = this.m_mat;
					// Reading meshRenderer.material creates this renderer's own material instance,
					// so the tint and textures written here stay with this ghost part only.
					this.InitGhostMaterialProps(this.m_listRenderSkin[j].material, meshRenderer.material);
					meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
					meshRenderer.receiveShadows = false;
					MeshFilter meshFilter = gameObject4.AddComponent<MeshFilter>();
					mesh.MarkDynamic();
					meshFilter.mesh = mesh;
					gameObject4.transform.SetPositionAndRotation(transform.position, transform.rotation);
					gameObject4.transform.localScale = transform.localScale;
					ghostringObj.skinMesh.Add(mesh);
					ghostringObj.skinNodes.Add(gameObject4);
					meshRenderer.enabled = false;
					ghostringObj.renders.Add(meshRenderer);
				}
				// Mesh-renderer ghosts reuse the source's shared mesh directly instead of baking
				// it; only their transforms are refreshed per emission.
				for (int k = 0; k < this.m_listRenderLink.Count; k++)
				{
					Mesh item = new Mesh();
					Mesh sharedMesh = this.m_listRenderLink[k].GetComponent<MeshFilter>().sharedMesh;
					GameObject gameObject5 = new GameObject();
					gameObject5.name = (base.Parent.Visual.ModelObj as GameObject).name + "link_ghosting";
					gameObject5.transform.SetParent(gameObject2.transform);
					Transform transform2 = this.m_listRenderLink[k].transform;
					gameObject5.transform.SetPositionAndRotation(transform2.parent.position, transform2.parent.rotation);
					gameObject5.transform.localScale = Vector3.one;
					GameObject gameObject6 = new GameObject();
					gameObject6.transform.SetParent(gameObject5.transform);
					gameObject6.name = sharedMesh.name + "_ghosting";
					MeshRenderer meshRenderer2 = gameObject6.AddComponent<MeshRenderer>();
					meshRenderer2.sharedMaterial = this.m_mat;
					this.InitGhostMaterialProps(this.m_listRenderLink[k].material, meshRenderer2.material);
					meshRenderer2.shadowCastingMode = ShadowCastingMode.Off;
					meshRenderer2.receiveShadows = false;
					MeshFilter meshFilter2 = gameObject6.AddComponent<MeshFilter>();
					item = sharedMesh;
					meshFilter2.mesh = item;
					gameObject6.transform.SetPositionAndRotation(transform2.position, transform2.rotation);
					gameObject6.transform.localScale = this.m_listRenderLink[k].transform.localScale;
					ghostringObj.linkMesh.Add(item);
					ghostringObj.linkNodes.Add(gameObject6);
					meshRenderer2.enabled = false;
					ghostringObj.renders.Add(meshRenderer2);
				}
				// renders holds skin copies first and link copies second; SetObjMesh walks it with
				// a single counter in that order, so both source lists must keep the lengths and
				// order they had when the pool was built.
				ghostringObj.mats = new Material[ghostringObj.renders.Count];
				for (int l = 0; l < ghostringObj.mats.Length; l++)
				{
					ghostringObj.mats[l] = ghostringObj.renders[l].material;
				}
				// Looks up Dummy_01/Bip001 under the model; the next line reads its position, so
				// the model is expected to contain that path.
				ghostringObj.bindPos = (base.Parent.Visual.ModelObj as GameObject).transform.Find("Dummy_01/Bip001");
				this.bipLastPos = ghostringObj.bindPos.position;
				this.GhostingList.Add(ghostringObj);
			}
		}

		/// <summary>
		/// Copies a source material's look onto a ghost material: the template tint always, the
		/// main texture when there is one, and, for colour-changed avatars whose source uses one of
		/// the two listed toon shaders, the five hue/saturation/value triples packed into _HSV1 to
		/// _HSV5 together with the mask texture and the keyword that turns the effect on.
		/// </summary>
		private void InitGhostMaterialProps(Material skinMat, Material ghostMat)
		{
			ghostMat.SetColor(ShaderIDs._Color, this.m_coColor);
			if (skinMat.mainTexture != null)
			{
				ghostMat.SetTexture(ShaderIDs._MainTex, skinMat.mainTexture);
			}
			if (this.isColorChanged && (skinMat.shader == ShaderManager.Instance().CarToonRenderNewLiHuiShader || skinMat.shader == ShaderManager.Instance().CarToonRenderSubUV))
			{
				Vector3 vector = new Vector3(skinMat.GetFloat(ShaderIDs._Hue1), skinMat.GetFloat(ShaderIDs._Saturation1), skinMat.GetFloat(ShaderIDs._Value1));
				Vector3 vector2 = new Vector3(skinMat.GetFloat(ShaderIDs._Hue2), skinMat.GetFloat(ShaderIDs._Saturation2), skinMat.GetFloat(ShaderIDs._Value2));
				Vector3 vector3 = new Vector3(skinMat.GetFloat(ShaderIDs._Hue3), skinMat.GetFloat(ShaderIDs._Saturation3), skinMat.GetFloat(ShaderIDs._Value3));
				Vector3 vector4 = new Vector3(skinMat.GetFloat(ShaderIDs._Hue4), skinMat.GetFloat(ShaderIDs._Saturation4), skinMat.GetFloat(ShaderIDs._Value4));
				Vector3 vector5 = new Vector3(skinMat.GetFloat(ShaderIDs._Hue5), skinMat.GetFloat(ShaderIDs._Saturation5), skinMat.GetFloat(ShaderIDs._Value5));
				ghostMat.SetVector(ShaderIDs._HSV1, vector);
				ghostMat.SetVector(ShaderIDs._HSV2, vector2);
				ghostMat.SetVector(ShaderIDs._HSV3, vector3);
				ghostMat.SetVector(ShaderIDs._HSV4, vector4);
				ghostMat.SetVector(ShaderIDs._HSV5, vector5);
				ghostMat.EnableKeyword("_ENABLE_COLOR_CHANGE_ON");
				ghostMat.SetTexture(ShaderIDs._ColorChangeMaskTex, skinMat.GetTexture(ShaderIDs._ColorChangeMaskTex));
			}
		}

		public override void Destroy()
		{
			this.ClearGhosting();
		}

		/// <summary>
		/// Empties the pool list and destroys rootObj; since every ghost and the mask quad sit
		/// under that root, this removes them all. DestroyImmediate removes them within this call
		/// rather than at the end of the frame.
		/// </summary>
		private void ClearGhosting()
		{
			this.GhostingList.Clear();
			if (this.rootObj != null)
			{
				UnityEngine.Object.DestroyImmediate(this.rootObj);
			}
		}

		/// <summary>
		/// Applies a new ghost configuration while keeping the static counters balanced: if this
		/// instance is already counted it first releases the count for its previous effect type,
		/// then counts itself again for the new type further down. Lifetime and type reach only
		/// ghosts not currently showing, so visible ones finish with their old settings. A null
		/// param only clears ghostingParam.
		/// </summary>
		private void SetParam(GhostingParam param)
		{
			this.ghostingParam = param;
			if (param == null)
			{
				return;
			}
			if (this.m_bCheckGhost)
			{
				if (this.m_effectType == CLSGhostingComp.GhostingEffectType.Motion)
				{
					this.DecreaseGhostingCount();
				}
				else
				{
					this.DecreaseAerationGhostingCount();
				}
			}
			else
			{
				this.m_bCheckGhost = true;
			}
			using (List<CLSGhostingComp.GhostringObj>.Enumerator enumerator = this.GhostingList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CLSGhostingComp.GhostringObj ghostringObj = enumerator.Current;
					if (!ghostringObj.isEmitted)
					{
						ghostringObj.life = param.fLifeTime;
						ghostringObj.type = param.ghostType;
					}
				}
			}
			// m_distance is compared squared in Update; the interval is in real-time seconds and
			// is read by DoTime.
			this.m_distance = param.fDistance;
			this.m_intervalTime = param.fInterTime;
			this.m_effectType = (CLSGhostingComp.GhostingEffectType)param.ghostingEffectType;
			// Zeroing m_accumulateTime makes the first DoTime check measure from time zero, so it
			// passes at once for any interval shorter than the time since startup; resetting
			// timeCount stops DoAlpha from charging ghosts for time spent before this call.
			this.m_accumulateTime = 0f;
			this.timeCount = Time.realtimeSinceStartup;
			// Aeration draws after transparents without a depth texture and keeps the mask quad
			// hidden.
			if (this.m_effectType == CLSGhostingComp.GhostingEffectType.Aeration)
			{
				this.m_MaxUse = 5;
				CLSGhostingComp.aerationGhostingRoleCount++;
				if (this.drawAerationGhostingFeature != null)
				{
					this.drawAerationGhostingFeature.SetPassEvent(RenderPassEvent.AfterRenderingTransparents);
					this.drawAerationGhostingFeature.isNeedDepthTex = false;
				}
				if (this.distortMaskRenderer != null)
				{
					this.distortMaskRenderer.enabled = false;
				}
			}
			else if (this.m_effectType == CLSGhostingComp.GhostingEffectType.Motion)
			{
				this.m_MaxUse = 5;
				// Motion copies the distortion settings later read by SetDistortGhostingProps; at
				// high effect quality its feature runs before deferred lights and requests a depth
				// texture, otherwise it runs after transparents without one.
				this.resolusion = new Vector4(param.resolutionX, param.resolutionY, 15f, 10f);
				this.turbuleSpeed = param.turbuleSpeed;
				this.noiseWave = param.noiseWave;
				this.strength = param.strength;
				this.distortColor = param.distortColor.ToColor();
				if (this.drawGhostingFeature != null)
				{
					if (GraphicsQualityConfig.effectQuality == EffectQuality.High)
					{
						this.drawGhostingFeature.SetPassEvent(RenderPassEvent.BeforeRenderingDeferredLights);
						this.drawGhostingFeature.isNeedDepthTex = true;
					}
					else
					{
						this.drawGhostingFeature.SetPassEvent(RenderPassEvent.AfterRenderingTransparents);
						this.drawGhostingFeature.isNeedDepthTex = false;
					}
				}
				CLSGhostingComp.ghostingRoleCount++;
			}
			this.emittedCount = this.m_MaxUse;
		}

		public override void OnGhostPause(bool bPause)
		{
			this.bPauseGhost = bPause;
		}

		public override void OnGhostEnable(GhostingParam obj)
		{
			// Ignored while the character is in explore; otherwise loads the parameters and starts
			// emission.
			if (base.Parent.BehaviorData.IsInExplore)
			{
				return;
			}
			this.SetParam(obj);
			this.SetEnabled(true);
		}

		public override void OnGhostDisable()
		{
			// Also ignored in explore; otherwise new ghosts stop while visible ones keep fading.
			if (base.Parent.BehaviorData.IsInExplore)
			{
				return;
			}
			this.StopAndFade();
		}

		/// <summary>
		/// Renderers qualify for ghosting only when their material's shader name contains
		/// "CarToonRender" or "Mobile".
		/// </summary>
		private bool FiltItem(string strName)
		{
			return strName.Contains("CarToonRender") || strName.Contains("Mobile");
		}

		/// <summary>
		/// Splits the avatar's renderers into mesh and skinned lists through FiltItem, keeps the
		/// full array for DoParentAlpha, and remembers the first qualifying skinned renderer's
		/// shader as the one restored by ChangeNormalRender. When the avatar is not a CLSAvatar
		/// both lists stay empty and ghosts get no parts.
		/// </summary>
		public void GetRender()
		{
			this.m_listRenderLink.Clear();
			this.m_listRenderSkin.Clear();
			CLSAvatar clsavatar = base.Parent.Avatar as CLSAvatar;
			if (clsavatar == null)
			{
				return;
			}
			this.m_renderAll = clsavatar.GetRenderList().ToArray();
			bool flag = false;
			for (int i = 0; i < this.m_renderAll.Length; i++)
			{
				if (this.m_renderAll[i] is MeshRenderer && this.FiltItem(this.m_renderAll[i].material.shader.name))
				{
					this.m_listRenderLink.Add((MeshRenderer)this.m_renderAll[i]);
				}
				else if (this.m_renderAll[i] is SkinnedMeshRenderer && this.FiltItem(this.m_renderAll[i].material.shader.name))
				{
					this.m_listRenderSkin.Add((SkinnedMeshRenderer)this.m_renderAll[i]);
					if (!flag)
					{
						this.m_shaderNormal = this.m_renderAll[i].material.shader;
						flag = true;
					}
				}
			}
		}

		public override void ChangeNoZhedangRender()
		{
		}

		public override void ClearGhostMaterial()
		{
			(base.Parent.Avatar as CLSAvatar).SetRendererMaterialShader(this.m_shaderNormal);
			// Restores the remembered shader unconditionally, unlike ChangeNormalRender, which
			// skips when already normal.
			this.m_matState = CLSGhostingComp.eMaterialState.eMat_Normal;
		}

		public override void ChangeNormalRender()
		{
			if (this.m_matState == CLSGhostingComp.eMaterialState.eMat_Normal)
			{
				return;
			}
			(base.Parent.Avatar as CLSAvatar).SetRendererMaterialShader(this.m_shaderNormal);
			this.m_matState = CLSGhostingComp.eMaterialState.eMat_Normal;
		}

		/// <summary>
		/// Reports only whether new ghosts are spawning (m_bEmission); fading can still run after
		/// this returns false.
		/// </summary>
		public override bool IsEnabled()
		{
			return this.m_bEmission;
		}

		/// <summary>
		/// Enabling resets up to m_MaxUse idle slots, records the current position so distance
		/// emission measures from here, and hides the mask quad unless the Motion effect runs at
		/// high quality. Disabling stops emission and fading together: every ghost is hidden and
		/// reset at once, with no fade.
		/// </summary>
		public override void SetEnabled(bool _enable)
		{
			this.m_bEmission = _enable;
			if (_enable)
			{
				int num = 0;
				foreach (CLSGhostingComp.GhostringObj ghostringObj in this.GhostingList)
				{
					if (!ghostringObj.isEmitted)
					{
						ghostringObj.currentlife = 0f;
						ghostringObj.isEmitted = false;
						this.bipLastPos = ghostringObj.bindPos.position;
						num++;
						if (num >= this.m_MaxUse)
						{
							break;
						}
					}
				}
				this.m_vecLastPostion = base.Parent.Visual.GetU3DPos().ToVector3();
				this.m_nLastIndx = 0;
				this.m_bEnable = true;
				if (!(this.m_effectType == CLSGhostingComp.GhostingEffectType.Motion && GraphicsQualityConfig.effectQuality == EffectQuality.High))
				{
					if (this.distortMaskRenderer != null)
					{
						this.distortMaskRenderer.enabled = false;
					}
				}
			}
			else
			{
				using (List<CLSGhostingComp.GhostringObj>.Enumerator enumerator = this.GhostingList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CLSGhostingComp.GhostringObj ghostringObj = enumerator.Current;
						ghostringObj.currentlife = 0f;
						ghostringObj.isEmitted = false;
						for (int i = 0; i < ghostringObj.renders.Count; i++)
						{
							ghostringObj.renders[i].enabled = false;
						}
					}
				}
				this.bipLastPos = this.bipNewPos;
				this.m_bEnable = false;
				this.m_nLastIndx = 0;
			}
		}

		/// <summary>
		/// Clears only m_bEmission; m_bEnable stays true, so Update keeps calling DoAlpha and
		/// visible ghosts fade out over their remaining life while no new ones spawn.
		/// </summary>
		public override void StopAndFade()
		{
			this.m_bEmission = false;
		}

		public override void SetType(GhostringType _type)
		{
			// Applies to every slot, including ghosts already showing.
			using (List<CLSGhostingComp.GhostringObj>.Enumerator enumerator = this.GhostingList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.type = _type;
				}
			}
		}

		public override void SetLifeTime(float _time)
		{
			// Also zeroes currentlife on every slot, so a ghost already showing drops below zero
			// on the next DoAlpha once any real time has passed, and is hidden.
			using (List<CLSGhostingComp.GhostringObj>.Enumerator enumerator = this.GhostingList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CLSGhostingComp.GhostringObj ghostringObj = enumerator.Current;
					ghostringObj.life = _time;
					ghostringObj.currentlife = 0f;
				}
			}
		}

		/// <summary>
		/// Only the ring slot at m_nCurrentIdx is examined each frame. In distance mode the squared
		/// travel since the last emission is compared with the squared threshold: with m_distance
		/// 0.5 the limit is 0.25, so moving 0.6 units (0.36) emits and moving 0.4 (0.16) does not.
		/// Pausing blocks emission, but DoAlpha still fades.
		/// </summary>
		public override void Update()
		{
			if (this.m_bEnable)
			{
				if (this.m_bEmission && !this.bPauseGhost)
				{
					this.m_dist = Vector3.SqrMagnitude(base.Parent.Visual.GetU3DPos().ToVector3() - this.m_vecLastPostion);
					if (this.m_nCurrentIdx >= 0 && this.m_nCurrentIdx < this.GhostingList.Count)
					{
						CLSGhostingComp.GhostringObj ghostringObj = this.GhostingList[this.m_nCurrentIdx];
						if (ghostringObj.type == GhostringType.Distance && this.m_dist > this.m_distance * this.m_distance)
						{
							this.DoDistance(ghostringObj);
						}
						if (ghostringObj.type == GhostringType.Time)
						{
							this.DoTime(ghostringObj);
						}
					}
				}
				this.DoAlpha();
			}
		}

		public override void LateUpdate()
		{
		}

		/// <summary>
		/// Does nothing while the current slot is still showing, so when every ghost is alive
		/// emission waits for that slot to expire. Otherwise it places the ghost at the main
		/// transform shifted by m_ghostZPositionChange, bakes the pose, starts its life at
		/// obj.life, and advances the ring index, wrapping after m_MaxUse - 1 (0 to 4 for a ring of
		/// 5).
		/// </summary>
		public void DoDistance(CLSGhostingComp.GhostringObj obj)
		{
			if (!obj.isEmitted)
			{
				obj.entityObject.transform.localScale = (base.Parent.Visual as CLSVisual).ModelTrans.localScale;
				Transform transform = (base.Parent.Visual as CLSVisual).MainTrans as Transform;
				obj.entityObject.transform.SetPositionAndRotation(transform.position + this.m_ghostZPositionChange, transform.rotation);
				this.SetObjMesh(obj);
				obj.isEmitted = true;
				obj.currentlife = obj.life;
				this.m_vecLastPostion = (base.Parent.Visual as CLSVisual).GetU3DPos().ToVector3();
				this.m_nLastIndx = this.m_nCurrentIdx;
				this.m_nCurrentIdx++;
				if (this.m_nCurrentIdx > this.m_MaxUse - 1)
				{
					this.m_nCurrentIdx = 0;
				}
			}
		}

		/// <summary>
		/// Emits once m_intervalTime real seconds have passed since the last time-based emission,
		/// reusing the current slot even if it is still showing; with an interval of 0.1, a ghost
		/// emitted at 3.00 s allows the next at 3.10 s or later. Life restarts from
		/// ghostingParam.fLifeTime, so this path relies on SetParam having received a non-null
		/// param.
		/// </summary>
		public void DoTime(CLSGhostingComp.GhostringObj obj)
		{
			if (Time.realtimeSinceStartup - this.m_accumulateTime >= this.m_intervalTime)
			{
				obj.entityObject.transform.localScale = (base.Parent.Visual as CLSVisual).ModelTrans.localScale;
				Transform transform = (base.Parent.Visual as CLSVisual).MainTrans as Transform;
				obj.entityObject.transform.SetPositionAndRotation(transform.position, transform.rotation);
				this.SetObjMesh(obj);
				obj.isEmitted = true;
				obj.currentlife = this.ghostingParam.fLifeTime;
				this.m_nLastIndx = this.m_nCurrentIdx;
				this.m_nCurrentIdx++;
				if (this.m_nCurrentIdx > this.m_MaxUse - 1)
				{
					this.m_nCurrentIdx = 0;
				}
				this.m_accumulateTime = Time.realtimeSinceStartup;
			}
		}

		/// <summary>
		/// Copies the character's current pose into one ghost. It first counts this instance for
		/// its effect if not yet counted, turns on the matching render feature unless effect
		/// quality is Low, and at high quality for Motion moves the mask quad onto this ghost. Each
		/// filtered source renderer's copy is then posed and shown, or hidden when its source is
		/// disabled.
		/// </summary>
		private void SetObjMesh(CLSGhostingComp.GhostringObj obj)
		{
			int num = 0;
			// A negative lossy x scale marks a mirrored model; the cull value written below is 1
			// in that case and 2 otherwise.
			bool flag = (base.Parent.Visual.ModelObj as GameObject).transform.lossyScale.x < 0f;
			bool flag2 = this.m_effectType == CLSGhostingComp.GhostingEffectType.Aeration;
			if (!this.m_bCheckGhost)
			{
				this.m_bCheckGhost = true;
				if (flag2)
				{
					CLSGhostingComp.aerationGhostingRoleCount++;
				}
				else
				{
					CLSGhostingComp.ghostingRoleCount++;
				}
			}
			if (!(GraphicsQualityConfig.effectQuality == EffectQuality.Low))
			{
				if (this.m_effectType == CLSGhostingComp.GhostingEffectType.Motion)
				{
					if (GraphicsQualityConfig.effectQuality == EffectQuality.High)
					{
						this.distortMaskRenderer.transform.SetParent(obj.entityObject.transform);
						this.SetDistortGhostingProps(this.m_distortMat);
						this.distortMaskRenderer.enabled = true;
					}
				}
				if (this.m_effectType == CLSGhostingComp.GhostingEffectType.Motion)
				{
					this.drawGhostingFeature?.SetActive(true);
				}
				else
				{
					this.drawAerationGhostingFeature?.SetActive(true);
					this.distortMaskRenderer.enabled = false;
				}
			}
			for (int i = 0; i < this.m_listRenderSkin.Count; i++)
			{
				SkinnedMeshRenderer skinnedMeshRenderer = this.m_listRenderSkin[i];
				if (!skinnedMeshRenderer.enabled)
				{
					obj.renders[num].enabled = false;
					num++;
				}
				else
				{
					// The model's scale is made all-positive only for the bake and restored
					// immediately after, so the bake sees an unmirrored model.
					Vector3 localScale = (base.Parent.Visual as CLSVisual).ModelTrans.localScale;
					(base.Parent.Visual as CLSVisual).ModelTrans.localScale = new Vector3(Math.Abs(localScale.x), Math.Abs(localScale.y), Math.Abs(localScale.z));
					skinnedMeshRenderer.BakeMesh(obj.skinMesh[i]);
					(base.Parent.Visual as CLSVisual).ModelTrans.localScale = localScale;
					Transform parent = skinnedMeshRenderer.transform.parent;
					obj.skinNodes[i].transform.parent.SetPositionAndRotation(parent.position, parent.rotation);
					Transform transform = skinnedMeshRenderer.transform;
					// Nodes get the same -0.15 z shift as the ghost root in distance mode.
					obj.skinNodes[i].transform.SetPositionAndRotation(transform.position + this.m_ghostZPositionChange, transform.rotation);
					obj.skinNodes[i].transform.localScale = skinnedMeshRenderer.transform.localScale;
					obj.renders[num].enabled = true;
					Material material = obj.renders[num].material;
					material.SetFloat(ShaderIDs._CullMode, (float)(flag ? 1 : 2));
					obj.renders[num].gameObject.layer = skinnedMeshRenderer.gameObject.layer;
					// Through sharedMaterial this changes the shader on this renderer's own
					// instance, picking the Motion or the Aeration ghost shader.
					obj.renders[num].sharedMaterial.shader = ((this.m_effectType == CLSGhostingComp.GhostingEffectType.Motion) ? this.m_shader : this.m_aerationShader);
					num++;
				}
			}
			for (int j = 0; j < this.m_listRenderLink.Count; j++)
			{
				MeshRenderer meshRenderer = this.m_listRenderLink[j];
				if (!meshRenderer.enabled)
				{
					obj.renders[num].enabled = false;
					num++;
				}
				else
				{
					Transform transform2 = meshRenderer.transform.parent;
					obj.linkNodes[j].transform.parent.SetPositionAndRotation(transform2.position, transform2.rotation);
					// A link holder takes its scale from the bone ancestor chosen by
					// GetParentBone.
					obj.linkNodes[j].transform.parent.localScale = this.GetParentBone(meshRenderer.transform).localScale;
					Transform transform3 = meshRenderer.transform;
					obj.linkNodes[j].transform.SetPositionAndRotation(transform3.position + this.m_ghostZPositionChange, transform3.rotation);
					obj.linkNodes[j].transform.localScale = meshRenderer.transform.localScale;
					obj.renders[num].enabled = true;
					Material material2 = obj.renders[num].material;
					material2.SetFloat(ShaderIDs._CullMode, (float)(flag ? 1 : 2));
					obj.renders[num].gameObject.layer = meshRenderer.gameObject.layer;
					obj.renders[num].sharedMaterial.shader = ((this.m_effectType == CLSGhostingComp.GhostingEffectType.Motion) ? this.m_shader : this.m_aerationShader);
					num++;
				}
			}
		}

		/// <summary>
		/// Ages each visible ghost among the first m_MaxUse slots by the real time since the
		/// previous call and writes the remaining fraction to _SelfLight: with life 0.5, after 0.2
		/// s currentlife is 0.3 and the value 0.6. A ghost whose life goes below zero is hidden and
		/// reset, and the mask quad is hidden too. num2 counts idle slots, so the release check
		/// below passes only when the loop visited every slot and found none showing.
		/// </summary>
		public void DoAlpha()
		{
			int num = 0;
			Material material = null;
			int num2 = 0;
			foreach (CLSGhostingComp.GhostringObj ghostringObj in this.GhostingList)
			{
				if (ghostringObj.isEmitted)
				{
					ghostringObj.currentlife -= Time.realtimeSinceStartup - this.timeCount;
					for (int i = 0; i < ghostringObj.renders.Count; i++)
					{
						material = ghostringObj.renders[i].material;
						if (material.HasProperty(ShaderIDs._SelfLight))
						{
							material.SetFloat(ShaderIDs._SelfLight, ghostringObj.currentlife / ghostringObj.life);
						}
					}
					if (ghostringObj.currentlife < 0f)
					{
						ghostringObj.currentlife = 0f;
						ghostringObj.isEmitted = false;
						for (int j = 0; j < ghostringObj.renders.Count; j++)
						{
							ghostringObj.renders[j].enabled = false;
						}
						if (this.distortMaskRenderer != null)
						{
							this.distortMaskRenderer.enabled = false;
						}
					}
				}
				else
				{
					num2++;
				}
				num++;
				if (num >= this.m_MaxUse)
				{
					break;
				}
			}
			// The shared feature is released once per activation. m_bCheckGhost is set in SetParam
			// or SetObjMesh and cleared here, so repeated idle frames do not keep decreasing the counter.
			if (num2 == this.GhostingList.Count && this.m_bCheckGhost)
			{
				this.m_bCheckGhost = false;
				if (this.m_effectType == CLSGhostingComp.GhostingEffectType.Aeration)
				{
					this.DecreaseAerationGhostingCount();
				}
				else
				{
					this.DecreaseGhostingCount();
				}
			}
			// Stored so the next call subtracts only the time elapsed since now.
			this.timeCount = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Places the mask quad relative to its ghost from the Motion settings, mirrored by facing:
		/// facing right negates the x offset and keeps the rotation; facing left keeps the offset
		/// and turns the z rotation into 180 minus z, so 30 degrees becomes 150. It then writes the
		/// stored distortion values into mat.
		/// </summary>
		private void SetDistortGhostingProps(Material mat)
		{
			bool faceRight = base.Parent.Transform.FaceRight;
			if (faceRight)
			{
				this.distortMaskRenderer.transform.localPosition = new Vector3(-this.ghostingParam.MotionPos.x, this.ghostingParam.MotionPos.y, this.ghostingParam.MotionPos.z);
				this.distortMaskRenderer.transform.localRotation = Quaternion.Euler(this.ghostingParam.MotionRotation.ToVector3());
			}
			else
			{
				this.distortMaskRenderer.transform.localPosition = this.ghostingParam.MotionPos.ToVector3();
				LVector3 motionRotation = this.ghostingParam.MotionRotation;
				motionRotation.z = 180f - motionRotation.z;
				this.distortMaskRenderer.transform.localRotation = Quaternion.Euler(motionRotation.ToVector3());
			}
			this.distortMaskRenderer.transform.localScale = this.ghostingParam.MotionScale.ToVector3();
			mat.SetVector(ShaderIDs._Resolution, this.resolusion);
			mat.SetFloat(ShaderIDs._TurbuleSpeed, this.turbuleSpeed);
			mat.SetFloat(ShaderIDs._NoiseWaveSpeed, this.noiseWave);
			mat.SetFloat(ShaderIDs._Strength, this.strength);
			mat.SetColor(ShaderIDs._Color, this.distortColor);
		}

		/// <summary>
		/// Writes cull value 2 when face is true and 1 otherwise, only on ghost materials that
		/// expose _CullMode.
		/// </summary>
		private void DoSetMatProps(CLSGhostingComp.GhostringObj obj, bool face)
		{
			for (int i = 0; i < obj.renders.Count; i++)
			{
				Material material = obj.renders[i].material;
				if (material.HasProperty(ShaderIDs._CullMode))
				{
					material.SetFloat(ShaderIDs._CullMode, (float)(face ? 2 : 1));
				}
			}
		}

		/// <summary>
		/// Releases one Motion user; when none remain (counter at or below zero) the shared feature
		/// is switched off, or nothing happens if it was never found.
		/// </summary>
		private void DecreaseGhostingCount()
		{
			CLSGhostingComp.ghostingRoleCount--;
			if (CLSGhostingComp.ghostingRoleCount <= 0)
			{
				ScriptableRendererFeature scriptableRendererFeature = this.drawGhostingFeature;
				if (scriptableRendererFeature == null)
				{
					return;
				}
				scriptableRendererFeature.SetActive(false);
			}
		}

		/// <summary>
		/// Same as above for the Aeration counter and feature.
		/// </summary>
		private void DecreaseAerationGhostingCount()
		{
			CLSGhostingComp.aerationGhostingRoleCount--;
			if (CLSGhostingComp.aerationGhostingRoleCount <= 0)
			{
				ScriptableRendererFeature scriptableRendererFeature = this.drawAerationGhostingFeature;
				if (scriptableRendererFeature == null)
				{
					return;
				}
				scriptableRendererFeature.SetActive(false);
			}
		}

		/// <summary>
		/// Sets the alpha of every non-null source renderer's material colour to fAlpha, keeping
		/// its RGB and skipping materials without _Color.
		/// </summary>
		private void DoParentAlpha(float fAlpha)
		{
			Color color = GameData.UseColor.black.ToColor();
			Material material = null;
			if (this.m_renderAll != null)
			{
				for (int i = 0; i < this.m_renderAll.Length; i++)
				{
					if (!(this.m_renderAll[i] == null))
					{
						material = this.m_renderAll[i].material;
						if (material.HasProperty(ShaderIDs._Color))
						{
							color = material.color;
							color.a = fAlpha;
							this.m_renderAll[i].material.color = color;
						}
					}
				}
			}
		}

		/// <summary>
		/// Tracks whether input points along negative z while ghosting is on. Negative z with
		/// emission on sets isMoveUp and calls ChangeNoZhedangRender, which has no body here;
		/// negative z after emission stopped, or any non-negative z while isMoveUp is set, restores
		/// the normal shader through ChangeNormalRender. Input is ignored while the brother is mid
		/// skill switch.
		/// </summary>
		public override void DirectInput(LSVector dir, bool bIsRun)
		{
			if (base.Parent.SwitchBrother != null)
			{
				if (base.Parent.SwitchBrother.m_bInSkillSwitch)
				{
					return;
				}
			}
			if (dir.z < 0L && !this.isMoveUp)
			{
				if (this.IsEnabled())
				{
					this.ChangeNoZhedangRender();
					this.isMoveUp = true;
					return;
				}
			}
			else if (dir.z < 0L && this.isMoveUp)
			{
				if (!this.IsEnabled())
				{
					this.ChangeNormalRender();
					this.isMoveUp = false;
					return;
				}
			}
			else if (dir.z >= 0L && this.isMoveUp)
			{
				this.ChangeNormalRender();
				this.isMoveUp = false;
			}
		}

		/// <summary>
		/// Number of ghosts PreloadPostInit builds.
		/// </summary>
		private int GhostingCounts = 2;

		/// <summary>
		/// Ring length: how many slots emission cycles through and DoAlpha ages; 5 after SetParam.
		/// </summary>
		private int m_MaxUse = 2;

		private float m_intervalTime = 0f;

		private float m_distance = 0.5f;

		private float m_life = 0.5f;

		private int m_ghostCount = 0;

		private Color m_coColor;

		/// <summary>
		/// Shared by all instances: characters currently counted for the Motion feature; the next
		/// counter does the same for Aeration.
		/// </summary>
		private static int ghostingRoleCount = 0;

		private static int aerationGhostingRoleCount = 0;

		private CLSGhostingComp.eMaterialState m_matState = CLSGhostingComp.eMaterialState.eMat_Normal;

		private float m_accumulateTime = 0f;

		/// <summary>
		/// True between SetEnabled(true) and SetEnabled(false); it gates all of Update, while
		/// m_bEmission gates only new ghosts.
		/// </summary>
		private bool m_bEnable = false;

		private bool m_bEmission = false;

		/// <summary>
		/// True while this instance is counted in one of the static counters; set by SetParam or
		/// SetObjMesh and cleared by DoAlpha once every ghost is idle.
		/// </summary>
		private bool m_bCheckGhost = false;

		private List<CLSGhostingComp.GhostringObj> GhostingList = new List<CLSGhostingComp.GhostringObj>();

		private Renderer[] m_renderAll;

		private Material m_mat;

		private Material m_distortMat;

		private Shader m_shader;

		private Shader m_aerationShader;

		private Shader m_shaderNormal;

		private GhostringType m_type;

		private List<MeshRenderer> m_listRenderLink = null;

		private List<SkinnedMeshRenderer> m_listRenderSkin = null;

		private float m_dist;

		/// <summary>
		/// Ring slot to emit next, kept within 0 to m_MaxUse - 1 after each emission.
		/// </summary>
		private int m_nCurrentIdx;

		/// <summary>
		/// Character position at the last distance emission or at enable.
		/// </summary>
		private Vector3 m_vecLastPostion;

		private bool bPauseGhost = false;

		private GameObject rootObj;

		private int m_nLastIndx;

		private Vector3 bipLastPos;

		private Vector3 bipNewPos;

		private MeshRenderer distortMaskRenderer;

		private Vector4 resolusion;

		private float turbuleSpeed;

		private float noiseWave;

		private float strength;

		private Color distortColor;

		private DrawGhostingFeature drawGhostingFeature;

		private DrawGhostingFeature drawAerationGhostingFeature;

		private GhostingParam ghostingParam;

		protected MaterialPropertyBlock m_matPro = null;

		/// <summary>
		/// Shift of -0.15 on z applied to ghost positions in SetObjMesh and DoDistance.
		/// </summary>
		private Vector3 m_ghostZPositionChange = new Vector3(0f, 0f, -0.15f);

		private bool isColorChanged = false;

		private float rotateAngle = 0f;

		/// <summary>
		/// Real time of the last DoAlpha or SetParam, used to age ghosts.
		/// </summary>
		private float timeCount = 0f;

		private int emittedCount = 0;

		/// <summary>
		/// Cast from param.ghostingEffectType, so 0 is Motion and 1 Aeration.
		/// </summary>
		public CLSGhostingComp.GhostingEffectType m_effectType = CLSGhostingComp.GhostingEffectType.Motion;

		public bool isMoveUp = false;

		public enum GhostingEffectType
		{
			Motion,
			Aeration
		}

		public enum eMaterialState
		{
			eMat_Normal,
			eMat_NoZhedang
		}

		/// <summary>
		/// One pooled afterimage: its root object, per-part nodes and renderers, and its life
		/// counters; currentlife counts down from life and their ratio drives _SelfLight.
		/// </summary>
		public class GhostringObj
		{
			public float life = 0.5f;

			public float currentlife;

			public bool isEmitted = false;

			public Material[] mats;

			/// <summary>
			/// Skin copies first, then link copies, matching the order SetObjMesh walks.
			/// </summary>
			public List<MeshRenderer> renders = new List<MeshRenderer>();

			/// <summary>
			/// One baked mesh per skinned source, at the same index as skinNodes.
			/// </summary>
			public List<Mesh> skinMesh = new List<Mesh>();

			public List<Mesh> linkMesh = new List<Mesh>();

			public List<Vector3[]> linkVec = new List<Vector3[]>();

			public List<Vector3[]> linkVecMirror = new List<Vector3[]>();

			public Transform bindPos;

			public GhostringType type;

			public List<GameObject> skinNodes = new List<GameObject>();

			public List<GameObject> linkNodes = new List<GameObject>();

			public CLSGhostingComp.eMaterialState matState;

			public GameObject entityObject;
		}
	}
}
