/*
 * Visual side of warning effects. Clearing all effects runs the base clearing, unloads the circle
 * and rectangle warning assets by id, and destroys the pool named after LSWarningEffect.
 * Initialized reports true unconditionally.
 */
using UnityEngine;
using BattleLogic;
using GameData;
using AbstractVisual;
using JalreRia;

namespace BattleVisual
{
    public class CLSWarningEffectManager : LSWarningEffectManager
    {
        /// <summary>
        /// These ids are passed to UnloadAsset, so they must match the loaded assets' ids.
        /// </summary>
        public static string strAssetIdCircleEffect = "RED_yujing_yuan";
        public static string strAssetIdRectEffect = "RED_yujing_fang";

        public CLSWarningEffectManager(LSGame game) : base(game)
        {

        }

        public override bool Initialized()
        {
            return true;
        }

        public override void Destroy()
        {
            base.Destroy();

        }

        public override void UpdateLockstep()
        {
            base.UpdateLockstep();
        }

        protected override void ClearAllEffect()
        {
            base.ClearAllEffect();

            UnLoad(false);
            JalreRia.PoolManager.Instance().DestoryAllPool(typeof(LSWarningEffect).Name);
        }

        public void UnLoad(bool bDo = false)
        {
            AssetManager _am = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();

            _am.UnloadAsset(strAssetIdCircleEffect);
            _am.UnloadAsset(strAssetIdRectEffect);
        }
    }
}
