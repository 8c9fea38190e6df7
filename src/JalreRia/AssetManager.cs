/*
 * Wraps the base asset manager with entry points for async loading, ref-count unloading, forced
 * release, object pool teardown and shader caching. Callers load through LoadAssetRes or its
 * Object and Sprite shortcuts, then balance each load with UnloadAsset, which lowers a ref count,
 * or with ReleaseAssetRes, which goes through ReleaseAssetImpl instead. A static table keyed by
 * any owner object records the asset ids that owner used, so all of them can be unloaded or
 * released in one call. Shaders from the shader bundle are cached by name in
 * CacheShaderAssetsAndWarmUp and read back by GetShader, and Initialized empties that cache.
 */
using System;
using Framework.Log;
using GameData;
using UnityEngine;
using System.Collections.Generic;
using Engine.Utility;
using JalreRia;

namespace JalreRia{
	public class AssetManager : AssetManagerBase
	{
		private static AssetManager m_AssetManager;

		public static AssetManager globalAssetManager
		{
			get
			{
				// Resolved from the AssetLayer on first access and reused afterwards; the static
				// helpers below go through it, so the world's AssetLayer must exist before they
				// run.
				if(m_AssetManager == null)
					m_AssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
				return m_AssetManager;
			}
		}

		public override bool Initialized ()
		{
			// The shader cache is emptied before base initialization, so a re-initialized manager
			// starts with no cached shaders even when base init returns false.
			m_dicShaders.Clear();

			if (!base.Initialized())
				return false;

			return true;
		}
	
		//异步资源加载接口
		public bool LoadAssetRes<T> (string strAssetID, Callback<string, UnityEngine.Object> call,bool isAsync = true) where T : UnityEngine.Object
		{
			// Each failing path still invokes the callback with a null object, so a waiting caller
			// is always answered; the return value only says whether a load was started.
			if (string.IsNullOrEmpty(strAssetID))
			{
				call?.Invoke(strAssetID, null);
				return false;
			}
			if (isAsync)
			{
				return StartLoadAssetAsync<T>(strAssetID, call);
			}
			
			// With isAsync false no load is attempted at all: the callback gets null and false is
			// returned.
			call?.Invoke(strAssetID, null);
			return false;
		}

		public bool LoadAssetObject(string strAssetID, Callback<string, UnityEngine.Object> call)
		{
			return LoadAssetRes<UnityEngine.Object>(strAssetID, call);
		}

		public bool LoadAssetSprite(string strAssetID, Callback<string, UnityEngine.Object> call)
		{
			return LoadAssetRes<UnityEngine.Sprite>(strAssetID, call);
		}

		public void UnloadAsset(string strAssetID)
		{
			if(string.IsNullOrEmpty(strAssetID)) {
				return;
			}

			ReduceAssetRefCount(strAssetID);
		}

		public void UnloadAssetList(List<string> strAssetIDs)
		{
			// Each id goes through UnloadAsset, which skips null or empty entries, so one bad id
			// does not stop the rest of the list.
			int total = strAssetIDs.Count;
			for(int i = 0; i < total; ++i) {
				UnloadAsset(strAssetIDs[i]);
			}
		}

		public void ReleaseAssetRes(string strAssetID)
		{
			if(string.IsNullOrEmpty(strAssetID)) {
				return;
			}
			
			ReleaseAssetImpl(strAssetID);
		}
		
		public void ReleaseAssetResList(List<string> strAssetIDs)
		{
			int total = strAssetIDs.Count;
			for(int i = 0; i < total; ++i) {
				ReleaseAssetRes(strAssetIDs[i]);
			}
		}

		//从缓存列表中获取有效的Obj，
		//可以获取到的物体都是已经加载过的！
		public UnityEngine.Object UseCachedObj(string strAssetID) {
			if(string.IsNullOrEmpty(strAssetID)) {
				return null;
			}
			AssetInfo assetInfo = GetCachedAssetInfo(strAssetID);
			if(assetInfo == null) {
				return null;
			}
			// Only already-loaded assets are returned, and a hit counts as a new use, so each
			// successful call needs a matching UnloadAsset for the same id.
			assetInfo.IncreaseRefCount();
			return assetInfo.obj;
		}

		public void DestroyPool(string strAssetID) {
			var o = PoolManager.Instance();
			if (o == null) return;
			o.DestoryPool(strAssetID);
		}

		public void DestroyPools(List<string> strAssetIDs) {
			var o = PoolManager.Instance();
			// A missing PoolManager or a null list makes this a no-op; the ids themselves are
			// passed on unchecked.
			if (o == null || strAssetIDs == null) return;

			int total = strAssetIDs.Count;
			for(int i = 0; i < total; ++i) {
				o.DestoryPool(strAssetIDs[i]);
			}
		}

		public override void Destroy () {

			base.Destroy();
		}
		
		public void CacheShaderAssetsAndWarmUp()
		{
			if (FileSystem.IsAbModeLoad())
			{
				const string shadersBundleAssetId = "game_shaders.unity3d";

				// Every object in the shader bundle is scanned: shaders go into the name-keyed
				// cache, where a later duplicate name replaces the earlier one, variant
				// collections are warmed up at once, and any other type is ignored.
				UnityEngine.Object[] shaderObjects = LoadObjInShaderBundle(shadersBundleAssetId);
				for (int i = 0; i < shaderObjects.Length; ++i)
				{
					UnityEngine.Object obj = shaderObjects[i];
					Shader s = obj as Shader;
					if (s != null)
					{
						m_dicShaders[s.name] = s;
					}
					else
					{
						ShaderVariantCollection svc = obj as ShaderVariantCollection;
						if (svc != null)
						{
							svc.WarmUp();
						}
					}
				}

				// A variant collection from Resources is warmed as well; if it is not found,
				// nothing happens.
				ShaderVariantCollection resSvc = Resources.Load<ShaderVariantCollection>("Shaders/GameUse/XY_ResShaderVariants");
				if (resSvc != null)
				{
					resSvc.WarmUp();
				}
			}
		}

		public Shader GetShader(string shaderName)
		{
			Shader shader;
			// Outside bundle mode, or on a cache miss, this falls back to Shader.Find, so the
			// cache only changes results in bundle mode.
			if (FileSystem.IsAbModeLoad() && m_dicShaders.TryGetValue(shaderName, out shader))
			{
				return shader;
			}
			else
			{
				return Shader.Find(shaderName);
			}
		}

		///////////////////////////////////////////////////
		public static void AddToUsedAssets(System.Object t, string strAssetID) {
			List<string> listInfo = null;
			// Creates the owner's list on first use; the same id can be added several times,
			// giving one entry per recorded load.
			if(usedAssetsByClass.TryGetValue(t, out listInfo)) {
				listInfo.Add(strAssetID);
			}
			else {
				usedAssetsByClass.Add(t, new List<string>(){strAssetID});
			}
		}

		public static void UnloadUsedAsset(System.Object t, string strAssetID) {
			List<string> listInfo = null;
			// Removes one matching entry and lowers the ref count once; if t was never registered,
			// nothing is unloaded.
			if(usedAssetsByClass.TryGetValue(t, out listInfo)) {
				listInfo.Remove(strAssetID);
				globalAssetManager.UnloadAsset(strAssetID);
			}
		}

		//为了UnloadUsedAssetType 被错误卸载
		public static void RemoveUsedAssetType(System.Object t)
		{
			// Drops the owner's record without touching any ref count, so a later
			// UnloadAndRemoveUsedAsset or ClearAndRemoveUsedAsset for t does nothing.
			usedAssetsByClass.Remove(t);
		}

		public static void UnloadAndRemoveUsedAsset(System.Object t)
		{
			List<string> listInfo = null;
			if (usedAssetsByClass.TryGetValue(t, out listInfo))
			{
				// Every recorded id, duplicates included, gets one UnloadAsset call before the
				// owner's entry is dropped.
				globalAssetManager.UnloadAssetList(listInfo);
				usedAssetsByClass.Remove(t);
			}

		}
		//去掉引用计数，直接释放，
		public static void ClearAndRemoveUsedAsset(System.Object t)
		{
			List<string> listInfo = null;
			if (usedAssetsByClass.TryGetValue(t, out listInfo))
			{
				// Same as above, but each id goes to ReleaseAssetResList instead of the
				// ref-counted unload.
				globalAssetManager.ReleaseAssetResList(listInfo);
				usedAssetsByClass.Remove(t);
			}

		}

		Dictionary<String, Shader> m_dicShaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Static and keyed by the owner object, so entries live until removed explicitly and keep
		/// their owners reachable until then.
		/// </summary>
		static Dictionary<System.Object, List<string>> usedAssetsByClass = new Dictionary<object, List<string>>();
	}
}
