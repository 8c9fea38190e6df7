/*
 * Pools WwiseEmitter objects under one parent GameObject. Sixteen emitters are built up front and
 * parked far away. Spawn takes from that free list, then from a list of delayed-recovery emitters,
 * and creates a new one only when both are empty. Recovery puts emitters back on the free list
 * until it holds sixteen and sends the rest to the delayed list, where Update destroys them after
 * ten unscaled seconds unless a Spawn reuses them first. Every two seconds, Update also checks
 * emitters spawned for a GameObject and recovers those whose GameObject is gone.
 */
using System;
using System.Collections.Generic;
using BattleLogic;
using UnityEngine;

namespace JalreRia
{
    // 对象池
    public class WwiseObjectPool : IMsgPipe
    {
        //默认初始化发声体数量
        private const int DEFAULT_COUNT = 16;
        private const int RECOVERY_COUNT = 16;
        /// <summary>
        /// Interval, in unscaled seconds, between scans for emitters whose linked GameObject is
        /// gone.
        /// </summary>
        private const float RECOVERY_DELTATIME = 2f;
        /// <summary>
        /// How long an emitter may sit in the recovery list before it is destroyed.
        /// </summary>
        private const float DELAY_RECOVERY_TIME = 10f;

        private List<WwiseEmitter> emitterList;//发声体缓存
        private List<WwiseEmitter> recoveryList;//回收延时列表
        /// <summary>
        /// Only the GameObject Spawn overload adds here, so only those emitters are auto-recovered
        /// or returned by RecoverAll.
        /// </summary>
        private List<WwiseEmitter> usedEmitterList;

        private Transform poolTrans;

        /// <summary>
        /// Total emitters alive: incremented on creation and decremented on delayed destruction.
        /// </summary>
        private int allCount;
        /// <summary>
        /// Kept equal to emitterList.Count.
        /// </summary>
        private int freeCount;
        /// <summary>
        /// Kept equal to recoveryList.Count; CheckDelayDestory indexes by it.
        /// </summary>
        private int recoveryCount;
        /// <summary>
        /// Accumulates unscaled time for the two-second scan.
        /// </summary>
        private float timer;

        //构建
        public WwiseObjectPool(Transform parent, int count = DEFAULT_COUNT)
        {
            GameObject obj = new GameObject();
            obj.transform.SetParent(parent);
            poolTrans = obj.transform;

            recoveryCount = 0;
            recoveryList = new List<WwiseEmitter>(16);
            usedEmitterList = new List<WwiseEmitter>();

            freeCount = DEFAULT_COUNT;
            emitterList = new List<WwiseEmitter>(DEFAULT_COUNT);
            allCount = DEFAULT_COUNT;
            for (int i = 0; i < DEFAULT_COUNT; i++)
            {
                WwiseEmitter emitter = WwiseEmitter.CreateEmitter(poolTrans, "emitter");
                // Idle emitters are parked at (1000,1000,1000), away from the scene.
                emitter.SetPosition(Vector3.one * 1000);
                emitterList.Add(emitter);
            }
        }

        public WwiseEmitter Spawn(GameObject obj, string name = "emitter")
        {
            WwiseEmitter emitter = Spawn(name);
            // The emitter's lifetime is tied to obj through the weak reference that CheckRecovery
            // checks.
            emitter.SetWeakReference(obj);
            emitter.SetPosition(Vector3.zero);
            usedEmitterList.Add(emitter);
            return emitter;
        }

        public WwiseEmitter Spawn(string name, Vector3 position)
        {
            WwiseEmitter emitter = Spawn(name);
            emitter.SetPosition(position);
            return emitter;
        }

        public WwiseEmitter Spawn(string name = "emitter", Transform target = null)
        {
            WwiseEmitter emitter = Spawn(name);
            emitter.SetPosition(Vector3.zero);
            emitter.SetTarget(target);
            return emitter;
        }

        public WwiseEmitter Spawn(string name = "emitter", LSEntity entity = null)
        {
            WwiseEmitter emitter = Spawn(name);
            emitter.SetPosition(Vector3.zero);
            emitter.SetTarget(entity);
            return emitter;
        }

        //获取发声体
        public WwiseEmitter Spawn(string name="emitter")
        {
            // Free emitters come first, then ones waiting in the recovery list, then a new one;
            // e.g. with 16 free, the 17th Spawn creates a new emitter and allCount becomes 17.
            if (freeCount > 0)
            {
                freeCount--;
                WwiseEmitter emitter = emitterList[0];
                emitter.SetName(name);
                emitterList.RemoveAt(0);
                emitter.state = eEmitterState.Used;
                return emitter;
            }
                
            // Taking from the recovery list saves the emitter from delayed destruction; its timer
            // is reset when it is sent to the recovery list again.
            if (recoveryCount > 0)
            {
                recoveryCount--;
                WwiseEmitter recoveryEmitter = recoveryList[0];
                recoveryEmitter.SetName(name);
                recoveryList.RemoveAt(0);
                recoveryEmitter.state = eEmitterState.Used;
                return recoveryEmitter;
            }

            allCount++;
            // A new emitter is not added to either list until it is recovered.
            WwiseEmitter newEmitter = WwiseEmitter.CreateEmitter(poolTrans, name);
            newEmitter.state = eEmitterState.Used;
            return newEmitter;
        }

        //回收发声体
        public void Recovery(WwiseEmitter emitter)
        {
            if(emitter == null)
                return;
            // Already-free emitters are ignored so they are not added twice.
            if (emitterList.Contains(emitter))
            {
                return;
            }
            emitter.SetPosition(Vector3.one * 1000);
            // Example: after spawning 17 from a fresh pool, recovering all of them returns the
            // first 16 to the free list and sends the 17th to the recovery list.
            if (freeCount >= DEFAULT_COUNT)
            {
                emitter.state = eEmitterState.Recovery;
                emitter.Clean();
                emitter.timer = 0;
                recoveryCount++;
                recoveryList.Add(emitter);
                return;
            }
            emitter.SetName("emitter");
            emitter.state = eEmitterState.None;
            emitter.Clean();
            emitterList.Add(emitter);
            freeCount++;
        }

        //回收所有发声体
        public void RecoverAll()
        {
            foreach (var emit in usedEmitterList)
            {
                Recovery(emit);
            }
            // Cleared after the loop because Recovery does not touch usedEmitterList.
            usedEmitterList.Clear();
        }
        
        //更新
        public void Update()
        {
            CheckRecovery();
            CheckDelayDestory();
        }

        //检查回收
        private void CheckRecovery()
        {
            // Uses unscaled time so scans continue while the time scale is zero.
            timer += Time.unscaledDeltaTime;
            if (timer >= RECOVERY_DELTATIME)
            {
                timer = 0;
                // Iterates backwards so RemoveAt does not skip the next entry.
                for (int i = usedEmitterList.Count - 1; i >= 0; i--)
                {
                    WwiseEmitter emitter = usedEmitterList[i];
                    if (!emitter.IsValidWeakReference())
                    {
                        usedEmitterList.RemoveAt(i);
                        Recovery(emitter);
                    }
                }
            }
        }

        //检查延时销毁
        private void CheckDelayDestory()
        {
            if(recoveryCount > 0)
            {
                // Each waiting emitter accumulates its own time and is destroyed once it reaches
                // DELAY_RECOVERY_TIME; iterating backwards keeps removal in the loop safe.
                for(int i = recoveryCount - 1; i >= 0; i--)
                {
                    var emitter = recoveryList[i];
                    emitter.timer += Time.unscaledDeltaTime;
                    if(emitter.timer >= DELAY_RECOVERY_TIME)
                    {
                        recoveryList.RemoveAt(i);
                        recoveryCount--;
                        emitter.Destory();
                        allCount--;
                    }
                }
            }
        }
    }
}
