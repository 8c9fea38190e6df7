/*
 * Carries the options for showing a UI scene: scene id, entities to place, scene type, an action
 * that defaults to idle, callbacks, and whether to turn on post-processing. Get returns a fresh
 * instance with these defaults on each call.
 */
using System;
using System.Collections.Generic;

namespace JalreRia
{
    public class UISceneShowParam
    {
        public int sceneId;
        public List<EntityInfo> entityInfos = new List<EntityInfo>();
        public List<int> entityIds = new List<int>();
        public EUISceneType sceneType = EUISceneType.Buddy;
        public UIEntityActType actType = UIEntityActType.AT_Idle;
        public Action<int, EUISceneType> sceneOKCallBack = null;
        public System.Action allOKCallBack = null;
        public bool isShowPost = false;

        public static UISceneShowParam Get()
        {
            return new UISceneShowParam();
        }
    }
}
