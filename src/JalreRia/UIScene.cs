/*
 * Runs one UI display scene: it loads its config by id, preloads the scene, and fills model slots
 * with requested entities. UIHistoryData is a plain holder that sets a key, a data object and an
 * impower value together. Once SceneCreateOk runs, one UIEntityUnit is made per entity position,
 * and OnUpdate (active only from then on) assigns entities, updates units, fires callbacks and
 * cycles random acts on a timer. ShowUIEntity, SetCallBack and UpdateSelect may be called before
 * creation; their requests are stored and applied once the scene and models are ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameData;
using Global;
using LocalServices;
using DG.Tweening;

namespace JalreRia
{
    public class UIHistoryData
    {
        public string key;
        public object data;
        public eUIImpower impower;
        public void UpdateData(string _key, object _data, eUIImpower _impower)
        {
            this.key = _key;
            this.data = _data;
            this.impower = _impower;
        }
    }
    public class UIScene
    {
        public int id;
        public EUISceneType sceneType;
        public UIEntityActType actType;
        public UISceneUnitData data;
        public List<EntityInfo> needShowEntityInfos;
        public UISceneUnit scene;
        public List<UIEntityUnit> entityUnitList;
        private TweenPosition cameraTween;
        /// <summary>
        /// Set by ShowUIEntity and cleared once CheckEntityShow has assigned entities to slots.
        /// </summary>
        private bool needCheckEntity = false;
        private bool bSceneCreateOk = false;
        /// <summary>
        /// False while the latest requested models are still loading; the all-ok callbacks fire
        /// when it turns true.
        /// </summary>
        private bool bEntityListShowOk = false;
        /// <summary>
        /// Template ID of a selection deferred until all models are ready; 0 means nothing is
        /// pending.
        /// </summary>
        private int selectIndex = 0;
        private System.Action SelectOkCallBack = null;
        private List<Action<int, EUISceneType>> lstSceneOkCallBack = new List<Action<int, EUISceneType>>();
        private List<System.Action> lstAllOkCallBack = new List<System.Action>();

        /// <summary>
        /// Starts at -1 so that the first timer tick picks slot 0.
        /// </summary>
        private int randomActIndex = -1;
        private int randomActTime = 0;
        /// <summary>
        /// Left null when randomActTime is not positive, which turns random acts off.
        /// </summary>
        private TimeCounter counter = null;
        public UIScene(int _id, EUISceneType _sceneType)
        {
            id = _id;
            sceneType = _sceneType;
            data = DataLayer.Instance.uiSceneData.GetUnitDataById(id);
            randomActTime = data.randomActTime;
            if (randomActTime > 0)
            {
                counter = new TimeCounter(randomActTime);
            }
            scene = new UISceneUnit(this, id);
            // Preloading starts here; SceneCreateOk must run before any unit exists or OnUpdate
            // does anything.
            scene.ActivePreLoad();
        }

        public void SceneCreateOk()
        {
            // The unit list exists only from here on. Before that it is null, which Hide, Destroy
            // and UpdateSelect check for.
            entityUnitList = new List<UIEntityUnit>();
            for(int i =0 ; i < scene.entityPos.Count ; ++ i)
            {
                UIEntityUnit entityUnit = new UIEntityUnit(this, scene.entityPos[i], scene.groundPos);
                entityUnitList.Add(entityUnit);
            }
            if(sceneType == EUISceneType.Buddy)
                cameraTween = scene.AddBuddyCameraTween();
            bSceneCreateOk = true;
            // Fires scene-ready callbacks that were queued earlier. Callbacks added later fire
            // only if CheckSceneOkCallBack is called again, since neither SetCallBack nor OnUpdate
            // calls it.
            CheckSceneOkCallBack();
            CheckEntityShow();
        }

        public void SetCallBack(Action<int, EUISceneType> _SceneOkCallBack, System.Action _AllOkCallBack)
        {
            lstSceneOkCallBack.Add(_SceneOkCallBack);
            lstAllOkCallBack.Add(_AllOkCallBack);
        }

        public List<Transform>  GetModelpPointList()
        {
            return  scene.GetModelpPointList();
        }

        public Transform GetpCameraNode()
        {
            return scene.GetpCameraNode();
        }
        /// <summary>
        /// Applied at once if the scene exists, otherwise at SceneCreateOk. Clearing
        /// bEntityListShowOk lets the all-ok callbacks be judged again for the new set.
        /// </summary>
        public void ShowUIEntity(List<EntityInfo> entityids, UIEntityActType act = UIEntityActType.AT_Idle)
        {
            needShowEntityInfos = entityids;
            actType = act;
            needCheckEntity = true;
            bEntityListShowOk = false;
            CheckEntityShow();
        }

        /// <summary>
        /// Entities are assigned before units update, so new models start preloading this frame.
        /// CheckSelect runs after the readiness check, so a deferred selection waits for all
        /// models.
        /// </summary>
        public void OnUpdate()
        {
            if(bSceneCreateOk)
            {
                scene.OnUpdate();
                CheckEntityShow();
                CheckAllOkCallBack();
                for (int i = 0; i < entityUnitList.Count; ++i)
                {
                    entityUnitList[i].OnUpdate();
                }
                CheckSelect();
                CheckEntityRandomPlay();
            }
        }

        /// <summary>
        /// Each callback gets the scene id and type. The list is cleared, so each registration
        /// fires at most once.
        /// </summary>
        public void CheckSceneOkCallBack()
        {
            if (bSceneCreateOk)
            {
                if (lstSceneOkCallBack.Count > 0)
                {
                    for(int i= 0 ; i < lstSceneOkCallBack.Count ; ++ i)
                    {
                        Action<int, EUISceneType> SceneOkCallBack = lstSceneOkCallBack[i];
                        if (SceneOkCallBack != null)
                        {
                            SceneOkCallBack(id, sceneType);
                        }
                    }

                    lstSceneOkCallBack.Clear();
                }
            }
        }
        /// <summary>
        /// Resets every slot first, returning old models, then assigns. Entries with
        /// bNeedSelectRoot use a 1-based rootIndex, and the rest use their list position, skipped
        /// past the last slot. Example: [A, B with rootIndex 3] puts A in slot 0 and B in slot 2.
        /// </summary>
        private void CheckEntityShow()
        {
            if (needCheckEntity && bSceneCreateOk)
            {
                for (int i = 0; i < entityUnitList.Count; ++i)
                {
                    entityUnitList[i].Reset();
                }
                // The error is only logged; assignment still proceeds.
                if (entityUnitList.Count < needShowEntityInfos.Count)
                {
                    LSLog.LogErrorEmphasis("Error 模型展示位不足");
                }

                for (int i = 0; i < needShowEntityInfos.Count; ++i)
                {
                    if (needShowEntityInfos[i].bNeedSelectRoot)
                    {
                        CityEntity tempEntity = WorldManager.Instance().uiEntityManager.GetShowEntity(needShowEntityInfos[i].entityId, sceneType == EUISceneType.CreateRole, needShowEntityInfos[i].fashionId);
                        entityUnitList[needShowEntityInfos[i].rootIndex - 1].SetEntity(tempEntity);
                        entityUnitList[needShowEntityInfos[i].rootIndex - 1].checkAct = true;
                    }
                    else if (i < entityUnitList.Count)
                    {
                        CityEntity tempEntity = WorldManager.Instance().uiEntityManager.GetShowEntity(needShowEntityInfos[i].entityId, sceneType == EUISceneType.CreateRole, needShowEntityInfos[i].fashionId);
                        entityUnitList[i].SetEntity(tempEntity);
                        entityUnitList[i].checkAct = true;
                    }                        
                }

                needCheckEntity = false;
            }
        }
        /// <summary>
        /// Compares the count of preloaded units with the count requested. Example: 2 requested, 3
        /// slots, both loaded gives okCount 2, so the callbacks fire. With no request (null) they
        /// fire at once. Afterwards the check stops until the next ShowUIEntity.
        /// </summary>
        private void CheckAllOkCallBack()
        {
            if (bEntityListShowOk == false)
            {
                int okCount = 0;
                for (int i = 0; i < entityUnitList.Count; ++i)
                {
                    if(entityUnitList[i].preloadOk == true)
                    {
                        ++okCount;
                    }
                }

                if (needShowEntityInfos == null || okCount == needShowEntityInfos.Count)
                {
                    if(lstAllOkCallBack.Count > 0)
                    {
                        foreach(System.Action AllOkCallBack in lstAllOkCallBack)
                        {
                            if(AllOkCallBack != null)
                            {
                                AllOkCallBack();
                            }
                        }
                    }
                    lstAllOkCallBack.Clear();
                    bEntityListShowOk = true;
                }
            }            
        }
        /// <summary>
        /// Because 0 means no pending selection, template ID 0 cannot be deferred.
        /// </summary>
        private void CheckSelect()
        {
            if (bEntityListShowOk)
            {
                if (selectIndex != 0)
                {
                    UpdateSelect(selectIndex, SelectOkCallBack);
                    selectIndex = 0;
                }
            }
        }

        /// <summary>
        /// On each timer expiry the next slot in round-robin order plays a random act; an empty
        /// slot simply loses its turn.
        /// </summary>
        private void CheckEntityRandomPlay()
        {
            if (counter != null)
            {
                if (counter.Update())
                {
                    counter.Reset(randomActTime);
                    ++randomActIndex;
                    if(randomActIndex >= entityUnitList.Count)
                    {
                        randomActIndex = 0;
                    }

                    if(entityUnitList[randomActIndex].entity != null)
                        entityUnitList[randomActIndex].PlayAct(UIEntityActType.AT_Random);
                }
            }
        }

        public void PlayBgm()
        {
            if (!string.IsNullOrEmpty(data.bgm))
            {
                WwiseManager.Instance.PlayBgmAudio(data.bgm);
            }
        }

        public void StopBgm()
        {
            if (!string.IsNullOrEmpty(data.bgm))
            {
                
            }
        }

        /// <summary>
        /// fromToto true heads to the tween's to position, false to its from position. immediate
        /// snaps localPosition without playing. Nothing happens outside Buddy scenes, where
        /// cameraTween stays null.
        /// </summary>
        public void MoveBuddyCamera(bool fromToto, bool immediate)
        {
            if(cameraTween != null)
            {
                if (fromToto)
                {
                    if (immediate)
                    {
                        cameraTween.transform.localPosition = cameraTween.to;
                    }
                    else
                    {
                        cameraTween.enabled = true;
                        cameraTween.PlayForward();
                    }
                }
                else
                {
                    if (immediate)
                    {
                        cameraTween.transform.localPosition = cameraTween.from;
                    }
                    else
                    {
                        cameraTween.enabled = true;
                        cameraTween.PlayReverse();
                    }
                }
            }
        }

        public void Show()
        {
            scene.Show();
        }
        /// <summary>
        /// Units hide first, returning their models and resetting their transforms, and then the
        /// scene hides.
        /// </summary>
        public void Hide()
        {
            if(entityUnitList != null)
            {
                for (int i = 0; i < entityUnitList.Count; ++i)
                {
                    entityUnitList[i].Hide();
                }
            }
            
            scene.Hide();
        }

        /// <summary>
        /// Each unit's Destory also removes its Messenger listeners, so none stay registered after
        /// this.
        /// </summary>
        public void Destroy()
        {
            if (entityUnitList != null)
            {
                for(int i = 0; i < entityUnitList.Count; ++i)
                {
                    entityUnitList[i].Destory();
                }
            }

            scene.Destroy();
        }

        /// <summary>
        /// Returns the first slot, in list order, whose entity has the given template ID.
        /// </summary>
        public CityEntity GetEntity(int tempId)
        {
            for (int i = 0; i < entityUnitList.Count; ++i)
            {
                if (entityUnitList[i].entity != null && entityUnitList[i].entity.TemplateID == tempId)
                {
                    return entityUnitList[i].entity;
                }
            }

            return null;
        }

        public UIEntityUnit GetEntityUnit(int tempId)
        {
            for (int i = 0; i < entityUnitList.Count; ++i)
            {
                if (entityUnitList[i].entity != null && entityUnitList[i].entity.TemplateID == tempId)
                {
                    return entityUnitList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first slot holding any entity, or null when all are empty.
        /// </summary>
        public UIEntityUnit GetCurEntityUnit()
        {
            for (int i = 0; i < entityUnitList.Count; ++i)
            {
                if (entityUnitList[i].entity != null)
                {
                    return entityUnitList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Before units exist, only the latest index and callback are kept, for CheckSelect.
        /// Otherwise scene.selectObj is offered to every unit, and selectOk runs whether or not any
        /// unit matched.
        /// </summary>
        public void UpdateSelect(int index, System.Action selectOk)
        {
            if (entityUnitList == null || entityUnitList.Count <= 0)
            {
                selectIndex = index;
                SelectOkCallBack = selectOk;
            }
            else
            {
                for (int i = 0; i < entityUnitList.Count; ++i)
                {
                    entityUnitList[i].UpdateSelect(index, scene.selectObj);
                }

                if (selectOk != null)
                {
                    selectOk();
                }
            }
        }
    }
}
