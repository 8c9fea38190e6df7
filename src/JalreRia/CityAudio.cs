/*
 * Gives a character or NPC city entity a Wwise emitter attached to its main transform, and plays
 * action and voice sounds through it. Whichever of PreloadPostInit or AttachToWorld first runs
 * once the transform exists creates the emitter. DetachFromWorld or Destroy returns it to
 * WwiseManager, and the next attach creates a new one. DelayPlayActionAudio queues delayed action
 * sounds, and Update counts them down and fires each through PlayActionAudio when its timer runs
 * out.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    public class CityAudio : CityEntityComponent
    {
        /// <summary>
        /// Pending delayed sounds; the list keeps the caller's objects, so their time fields count
        /// down in place.
        /// </summary>
        private List<DelayPlayActionSound> delayActionSoundList = new List<DelayPlayActionSound>();
        
        private WwiseEmitter emitter;

        public override void Init(object obj)
        {
            base.Init(obj);
        }

        public override void PreloadPostInit()
        {
            CheckLoadEmitter();
        }

        public override void AttachToWorld()
        {
            CheckLoadEmitter();
        }

        /// <summary>
        /// 部分实体 执行与 pos 的update 有依赖性
        /// </summary>
        private void CheckLoadEmitter()
        {
            // Both early returns let the two lifecycle hooks call this freely: nothing spawns
            // before the transform exists, and an existing emitter is never replaced.
            if (Parent.Transform.MainTrans == null)
                return;
            if (emitter != null) return;
            // Only characters and NPCs get an emitter; for any other entity it stays null.
            if (Parent.IsCharacter || Parent.IsNpc)
            {
                var name = GetEmitterName();

                emitter = WwiseManager.Instance.Spawn(name ,Parent.Transform.MainTrans);
                // The first switch group is chosen from whether this entity is the local player.
                emitter.SetSwitch(AudioDefine.AudioSwitchGroup[0], WwiseBankInfoData.GetPlayerSwitch(this.Parent.IsLocalPlayer));
            }
        }

        private string GetEmitterName()
        {
            if (Parent.Transform.MainTrans != null)
            {
                return string.Format("Emitter_{0}", Parent.Transform.MainTrans.name);
            }
                
            return string.Format("Emitter_{0}", Parent.TemplateID);
        }

        public override void DetachFromWorld()
        {
            WwiseManager.Instance.Recovery(emitter);
            // Clearing the reference lets the next AttachToWorld spawn a fresh emitter.
            emitter = null;
        }

        public override void Destroy()
        {
            if (emitter != null)
                WwiseManager.Instance.Recovery(emitter);
        }


        public void OnAvatarChange()
        {
            base.SetDoEventReturnFlag(false);
        }
        
        #region 音效相关

        /// <summary>
        /// 判断当前House是否已经在播放动作音效，动作音效只允许同时存在一个
        /// </summary>
        /// <returns>true 说明已经有动作音效在播放</returns>
        public bool GetActionAudioIsPlaying()
        {
            return false;
        }

        public void DelayPlayActionAudio(DelayPlayActionSound delayTime)
        {
            if (delayTime == null)
                return;
            delayActionSoundList.Add(delayTime);
        }

        /// <summary>
        /// 播放动作音效
        /// </summary>
        /// <param name="strAudioID"></param>
        /// <param name="bCanBreak"></param>
        public void PlayActionAudio(string strAudioID, bool bCanBreak = true)
        {
            WwiseManager.Instance.PlayAudio(emitter, strAudioID);
        }

        public void PlayVoiceAudio(string strAudioID, bool bCanBreak = true)
        {
            WwiseManager.Instance.PlayAudio(emitter, strAudioID);
        }

        public void StopActionAudio()
        {
            WwiseManager.Instance.StopAudio();
        }

        #endregion
        
        public override void Update()
        {
            base.Update();
            if (delayActionSoundList != null)
                for (int i = delayActionSoundList.Count - 1; i >= 0; i--)
                {
                    delayActionSoundList[i].fDelayActionSoundTime -= Time.deltaTime;
                    // Example: an entry queued with 0.3 s at a steady 60 fps loses about 0.0167
                    // per frame and plays on roughly the 18th Update.
                    if (delayActionSoundList[i].fDelayActionSoundTime <= 0f)
                    {
                        PlayActionAudio(delayActionSoundList[i].strActionSoundID);
                        delayActionSoundList.Remove(delayActionSoundList[i]);
                    }
                }
        }
    }
}
