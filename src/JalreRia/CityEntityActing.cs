/*
 * Plays a city entity's acting template frame by frame, driven by Unity frame time. OnUpdate turns
 * elapsed time into a frame index, at ANIM_TIME_SLICE units per frame. It runs PlayActingFrame for
 * every frame passed since the last update and calls ActingEnd once the template length is
 * reached. PlayActingFrame walks a cursor through the template's frame data and hands animation,
 * speed, sound, effect and camera-shake entries to the entity's Behavior and Audio. PlayActing
 * restarts at frame 0, and PlayActingAnim jumps to a named segment's start frame.
 */
using System.Collections.Generic;
using BattleLogic;
using GameData;
using GameData.XplCommon;
using LSCommon;
using libLockstep;

namespace JalreRia
{
    public class CityEntityActing : EntityActing
    {
        protected  CityEntity Parent;
        protected int perFrameTime;

        /// <summary>
        /// Time units per acting frame; finalAnimSpeed is reset to this value when an acting ends.
        /// </summary>
        public const int ANIM_TIME_SLICE = 1000;

        private int currentAnimTime;
        /// <summary>
        /// Index of the last consumed entry in m_oFrameDatas, -1 before the first; PlayActingFrame
        /// looks only at the entry after it.
        /// </summary>
        private int LastFrameDataListIndex;

        public void Init(XplActTemplate.StructActTemplate actingData, CityEntity entity)
        {
            InitFrameData(actingData);
            // ANIM_TIME_SLICE split by the lockstep frame rate; a rate of 20 would give 50.
            perFrameTime = ANIM_TIME_SLICE / global::LSDefine.LS_FRAME_RATE;
            Parent = entity;
            curFrameIndex = 0;
        }

        public void PlayActingAnim(string animName)
        {
            for (int i = 0; i < animationArray.Count; i++)
            {
                if (animationArray[i].animationId == animName || animationArray[i].symbolName == animName)
                {
                    curAnimationName = animationArray[i].animationId;
                    curFrameIndex = animationArray[i].startFrame;
                    // Setting the last played frame one before the start makes the next OnUpdate
                    // play the start frame itself.
                    lastActFrameIndex = curFrameIndex - 1;

                    // The frame data list is taken to be sorted by frame index. Example: start
                    // frame 12 and entries at frames 5, 12 and 20 give j = 1, so the cursor
                    // becomes 0 and PlayActingFrame(12) consumes the frame 12 entry next.
                    for (int j = 0; j < m_ActingData.m_oFrameDatas.Count; j++)
                    {
                        if (m_ActingData.m_oFrameDatas[j].m_nFrameIndex > lastActFrameIndex)
                        {
                            LastFrameDataListIndex = j - 1;
                            break;
                        }
                    }

                    currentAnimTime = curFrameIndex * ANIM_TIME_SLICE;
                    curAnimIndex = GetFrameAnimationIndex(curFrameIndex);
                    isFinish = false;

                    Parent.Behavior.PlayAnimate(curAnimationName, finalAnimSpeed);
                    return;
                }
            }

            // When no segment matches, only an error is logged and the acting state is left as it
            // was.
            LSLog.LogError(m_ActingData.m_strActID + " act not find anim " + animName);
        }

        public void PlayActing()
        {
            curFrameIndex = 0;
            lastActFrameIndex = -1;
            nextTargetFrameIndex = -1;
            LastFrameDataListIndex = -1;
            currentAnimTime = 0;
            isFinish = false;
        }

        public override void OnUpdate()
        {
            if (isFinish)
                return;

            base.OnUpdate();

            curFrameIndex = currentAnimTime / ANIM_TIME_SLICE;

            if (curFrameIndex != lastActFrameIndex)
            {
                // Every frame between the last played one and the current one is run, so frame
                // events are not skipped when one Update covers several frames.
                for (int i = lastActFrameIndex + 1; i <= curFrameIndex; i++)
                {
                    bool flag = false;

                    // At the start frame of the next segment, a segment without autoNext stops
                    // here. Because the time advance below is skipped too, the acting stays paused
                    // until PlayActingAnim or PlayActing moves it.
                    if (animationArray.Count - 1 > curAnimIndex && animationArray[curAnimIndex + 1].startFrame == i && !animationArray[curAnimIndex].autoNext && !flag)
                    {
                        return;
                    }

                    PlayActingFrame(i);
                    lastActFrameIndex = i;
                }
            }

            // 是否播放技能完成
            if (curFrameIndex >= m_ActingData.m_nActingFrameLength)
            {
                currentAnimTime = 0;
                ActingEnd();
            }
            else
            {
                // The step equals deltaTime * FRAME_RATE * AnimSpeed. With a frame rate of 30, a
                // 0.02 s frame and AnimSpeed 1000, that adds 600, so a new frame comes about every
                // 1.7 updates, and AnimSpeed 500 halves that rate. The int cast drops fractions.
                currentAnimTime += (int)(UnityEngine.Time.deltaTime * libLockstep.Config.FRAME_RATE * 1000f * Parent.Behavior.AnimSpeed / 1000f);
            }
        }

        public virtual void ActingEnd()
        {
            // isFinish makes OnUpdate return at once until PlayActing or PlayActingAnim clears it.
            isFinish = true;
            Parent.Behavior.OnActingEnd(ActingName);

            if (Parent.Model != null)
            {
                Parent.Model.ClearWhileActingEndEffect(curAnimationName);
                Parent.Model.ClearWhileAniEndEffect(curAnimationName);
            }

            finalAnimSpeed = ANIM_TIME_SLICE;
        }

        public void PlayActingFrame(int index)
        {
            if (m_ActingData.m_nActingFrameLength <= index)
                return;

            XplActTemplate.StructActTemplate.FrameData m_frameData = null;
            // The cursor moves at most one entry per call, so two entries with the same frame
            // index are consumed on successive calls.
            if (m_ActingData.m_oFrameDatas.Count > LastFrameDataListIndex + 1)
            {
                if (m_ActingData.m_oFrameDatas[LastFrameDataListIndex + 1].m_nFrameIndex <= index)
                {
                    LastFrameDataListIndex++;
                    m_frameData = m_ActingData.m_oFrameDatas[LastFrameDataListIndex];
                }
            }

            // 没有TimeEvt 直接退出
            if (m_frameData == null)
                return;

            // 播放动画:
            if (m_frameData.m_oAnimationData != null)
            {
                curAnimIndex = GetFrameAnimationIndex(index);

                // The animation starts with the speed in effect before any frequency entry of this
                // same frame is applied below.
                Parent.Behavior.PlayAnimate(m_frameData.m_oAnimationData.m_strAnimationId, finalAnimSpeed);
                curAnimationName = m_frameData.m_oAnimationData.m_strAnimationId;
            }

            if (m_frameData.m_oActFrequency != null)
            {
                finalAnimSpeed = m_frameData.m_oActFrequency.m_nFrequency;
                // OnUpdate advances time by Behavior.AnimSpeed, so this changes the playback rate
                // from the next update on.
                Parent.Behavior.AnimSpeed = finalAnimSpeed;
            }

            // 播放动作音效
            if (m_frameData.m_oActSounds != null)
            {
                PlayAudio(m_frameData.m_oActSounds);
            }

            if (m_frameData.m_oActEffects != null && m_frameData.m_oActEffects.Count > 0)
            {
                // 播放逻辑特效序列
                PlayActiveEffect(m_frameData.m_oActEffects, curAnimationName);
                
            }

            // 相机震动
            if (m_frameData.m_oActCameraShake != null)
            {
                PlayCameraShake(m_frameData.m_oActCameraShake);
            }
        }

        // 播放动作音效
        public virtual void PlayAudio(List<ActSound> audios)
        {
            if (audios != null)
            {
                for (int i = 0; i < audios.Count; i++)
                {
                    if (audios[i].m_nSoundType == (int) XplCommonDefine.ActSoundType.EAST_SOUND_TYPE_NORMAL)
                    {
                        Parent.Audio.PlayActionAudio(audios[i].m_strSoundID);
                    }
                    else if (audios[i].m_nSoundType == (int) XplCommonDefine.ActSoundType.EAST_SOUND_TYPE_VOICE)
                    {
                        Parent.Audio.PlayVoiceAudio(audios[i].m_strSoundID);
                    }
                    else if (audios[i].m_nSoundType == (int) XplCommonDefine.ActSoundType.EAST_SOUND_TYPE_COMMON_PLUS)
                    {
                        // The sound id is parsed as an int here; a non-numeric id makes int.Parse
                        // throw FormatException.
                        string soundId = GameData.DataLayer.Instance.audioData.GetCommonSkillVoice(
                            Parent.TemplateID, int.Parse(audios[i].m_strSoundID));

                        Parent.Audio.PlayVoiceAudio(soundId);
                    }
                }
            }
        }

        protected virtual void PlayActiveEffect(List<ActEffect> effectList, string curActingAnim)
        {
            foreach (var effect in effectList)
            {
                Parent.Behavior.ActiveSkillEffect(effect, curActingAnim, ActingName);
            }
        }

        protected void RefreshTransform(LSVector v3)
        {
            
        }

        /// <summary>
        /// Matches symbol names only; the first match wins, and null means none matched.
        /// </summary>
        public string GetActingAnimNameBySymbolName(string animName)
        {
            for (int i = 0; i < animationArray.Count; i++)
            {
                if (animationArray[i].symbolName == animName)
                {
                    return animationArray[i].animationId;
                }
            }

            return null;
        }
    }
}
