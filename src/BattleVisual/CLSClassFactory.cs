/*
 * Each Register call in the constructor pairs an abstract type, given first, with the engine class
 * given second. The whole mapping is in place as soon as an instance exists.
 */
using System;
using AbstractVisual;
using BattleLogic;

namespace BattleVisual
{
    /// <summary>
    /// The engine's class factory: every abstract visual base maps to the CLS* class of this
    /// folder that draws it with the engine. WorldManager.InitBattleLayer installs it.
    /// </summary>
    public class CLSClassFactory : LSClassFactory
    {
        public CLSClassFactory()
        {
            // LSVisual, LSAvatar and LSEffectVisual cover the entity's drawn parts, and
            // CLSEffectVisual re-parents following effects only when they are the CEffectPlayer
            // registered below.
            Register<LSVisual, CLSVisual>();
            Register<LSAvatar, CLSAvatar>();
            Register<LSEffectVisual, CLSEffectVisual>();
            // CEffectManager.ActiveEffect hands the spawned object to its callback only when the
            // player is a CEffectPlayer, the class this line pairs with EffectPlayer.
            Register<EffectPlayer, CEffectPlayer>();
            Register<EffectManager, CEffectManager>();
            Register<LSHudComp, CLSHudComp>();
            Register<LSHudDropItemComp, CLSHudDropItemComp>();
            Register<LSGhostingComp, CLSGhostingComp>();
            Register<LSShadowComp, CLSShadowComp>();
            Register<LSShadowTailComp, CLSShadowTailComp>();
            Register<LSWarnEffComp, CLSWarnEffComp>();
            Register<LSEffectWarning, CLSEffectWarning>();
            Register<LSCollisionVisual, CLSCollisionVisual>();
            Register<LSCommanderVisual, CLSCommanderVisual>();
            Register<LSTweenPosition, CLSTweenPosition>();
            Register<LSPreload, CLSPreload>();
            Register<LSScenePreLoad, CLSScenePreLoad>();
            Register<LSSceneVisual, CLSSceneVisual>();
            Register<LSSceneAnimator, CLSSceneAnimator>();
            Register<LSSceneDynamicBg, CLSSceneDynamicBg>();
            Register<LSWarningEffectManager, CLSWarningEffectManager>();
            Register<LSGameInputHelper, CLSGameInputHelper>();
            Register<TwinkleManager, CTwinkleManager>();
            Register<LSSceneGuideCtrlComp, CLSSceneGuideCtrlComp>();
        }
    }
}
