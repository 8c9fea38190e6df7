/*
 * Wraps a GameObject carrying an AkGameObj so Wwise events, switches and stops can be posted
 * against it as one sound source. While its state is Used, Update moves it onto a followed
 * Transform or, failing that, onto an entity's main transform. The pool sets the state and uses
 * the weak reference to tell whether the GameObject the emitter was spawned for still exists.
 * Clean drops the followed targets before the emitter is reused.
 */
using System;
using UnityEngine;
using BattleLogic;

namespace JalreRia
{
    // 发声体
    public class WwiseEmitter : MonoBehaviour
    {
        private string emitterName;
        private AkGameObj akGameObj;
        private GameObject gameObj;

        /// <summary>
        /// Update tracks targets only while this is Used.
        /// </summary>
        public eEmitterState state = eEmitterState.None;//对象状态
        /// <summary>
        /// Time spent waiting in the pool's delayed-destroy list; the pool adds to it and resets
        /// it.
        /// </summary>
        public float timer;

        /// <summary>
        /// Weak so the emitter does not hold a strong reference to the linked GameObject.
        /// </summary>
        private WeakReference<GameObject> weakReference;
        private GameObject tempObj;

        private LSEntity m_Entity;
        private Transform m_Target;

        //创建自定义发声体
        public static WwiseEmitter CreateEmitter(Transform parent, string name)
        {
            GameObject obj = new GameObject(name);
            WwiseEmitter emitter = obj.AddComponent<WwiseEmitter>();
            // Component.name sets the GameObject's name.
            emitter.name = name;
            emitter.state = eEmitterState.None;
            emitter.timer = 0;
            emitter.gameObj = obj;
            emitter.gameObj.transform.SetParent(parent);
            // AkGameObj registers the GameObject with Wwise so events can be posted on it.
            emitter.akGameObj = emitter.gameObj.AddComponent<AkGameObj>();
            return emitter;
        }

        void Update()
        {
            if(state != eEmitterState.Used)
            {
                return;
            }

            // A Transform target takes precedence over an entity target.
            if(m_Target != null)
            {
                Vector3 dir = m_Target.position - transform.position;
                // Moves only when more than 0.1 units away; e.g. 0.05 away stays put, while 0.5
                // away snaps onto the target.
                if(dir.magnitude > 0.1f)
                {
                    transform.position = m_Target.position;
                }
            }
            else if(m_Entity != null)
            {
                // The entity is followed only while its visual is active and has a main transform.
                if(m_Entity.Visual.IsActive() && m_Entity.Visual.MainTrans != null)
                {
                    Vector3 dir = (m_Entity.Visual.MainTrans as Transform).position - transform.position;
                    if(dir.magnitude > 0.1f)
                    {
                        transform.position = (m_Entity.Visual.MainTrans as Transform).position;
                    }
                }
            }
        }

        //播放声音，区分类型
        public uint PlayAudio(string eventName, AkCallbackManager.EventCallback in_pfnCallback = null)
        {
            // Requests the end-of-event callback; the returned playing id is what StopAudio takes.
            return AkSoundEngine.PostEvent(eventName,gameObj,(uint)AkCallbackType.AK_EndOfEvent, in_pfnCallback, null);
        }

        public uint PlayAudio(uint eventId, AkCallbackManager.EventCallback in_pfnCallback = null)
        {
            return AkSoundEngine.PostEvent(eventId,gameObj,(uint)AkCallbackType.AK_EndOfEvent, in_pfnCallback, null);
        }

        public uint PlayVoice(uint eventId, AkCallbackManager.EventCallback in_pfnCallback = null)
        {
            // Posts exactly like the uint PlayAudio overload.
            return AkSoundEngine.PostEvent(eventId,gameObj,(uint)AkCallbackType.AK_EndOfEvent, in_pfnCallback, null);
        }

        //暂停声音
        public void StopAudio(uint playingId, int duration = 0)
        {
            AkSoundEngine.StopPlayingID(playingId, duration);
        }

        //暂停所有声音
        public void StopAll()
        {
            AkSoundEngine.StopAll(gameObj);
        }

        //切换发声体参数
        public void SetSwitch(string switchGroup, string switchName)
        {
            // Skipped when either name is null or empty.
            if(!string.IsNullOrEmpty(switchGroup) && !string.IsNullOrEmpty(switchName))
            {
                AkSoundEngine.SetSwitch(switchGroup, switchName, gameObj);
            }
        }

        //设置发声体名字
        public void SetName(string name)
        {
            emitterName = name;
            gameObj.name = emitterName;
        }

        //设置发声体位置
        public void SetPosition(Vector3 position)
        {
            gameObj.transform.position = position;
        }

        //设置发声体Target
        public void SetTarget(Transform target)
        {
            m_Target = target;
        }

        //设置发声体实体
        public void SetTarget(LSEntity entity)
        {
            m_Entity = entity;
        }

        //清除缓存
        public void Clean()
        {
            // Position is left as it is; the pool parks the emitter separately.
            m_Entity = null;
            m_Target = null;
        }

        //销毁
        public void Destory()
        {
            // Destroys the emitter's GameObject, and this component with it, at once rather than
            // at frame end.
            GameObject.DestroyImmediate(gameObj);
        }

        //保存弱引用
        public void SetWeakReference(GameObject obj)
        {
            weakReference = new WeakReference<GameObject>(obj);
        }

        //判断弱引用是否有效
        public bool IsValidWeakReference()
        {
            // A collected reference fails TryGetTarget; a destroyed Unity object compares equal to
            // null, so it also counts as invalid.
            if (weakReference != null && weakReference.TryGetTarget(out tempObj))
            {
                if (tempObj != null)
                    return true;
            }

            return false;
        }
    }
}
