using System.Collections.Generic;

namespace GameData.XplCommon
{
    /// <summary>
    /// Camera shake of an act: time, distance and frequency.
    /// </summary>
    public class ActCameraShake
    {
        public float m_nShakeTime;
        public float m_nShakeDis;
        public float m_nShakeFreq;
    }

    /// <summary>
    /// Screen blur of a hit.
    /// </summary>
    public class AttackBlurEffect
    {
        public bool m_bHasEffect;
        public float m_fBlurLevel;
        public float m_fBufferRadius;
        public float m_fDuration;
    }

    /// <summary>
    /// What a hit does to its target: the hit acts, target shake and hit effect.
    /// </summary>
    public class AttackPhysEffect
    {
        public class BeHitEffect
        {
            public string m_strEffectId;
            public int m_nEffectTime;
            public float m_nColorEffectType;
        }

        public class ShakeTar
        {
            public float m_nShakeTarTime;
            public float m_nShakeTarDis;
            public float m_nShakeTarFreq;
        }

        public bool m_bRadiateEffect;
        public bool m_bReverseDir;
        /// <summary>The hit breaks a target's steadiness (it is knocked even when steady).</summary>
        public bool m_bBrokenSteady;
        public string m_strHitAct;
        public string m_strHitAirAct;
        public ShakeTar m_oShakeTar = new ShakeTar();
        public BeHitEffect m_oBeHitEffect = new BeHitEffect();
    }

    /// <summary>
    /// A sound an act plays.
    /// </summary>
    public class ActSound
    {
        public string m_strSoundID;
        public int m_nSoundType;
    }

    /// <summary>
    /// An effect an act plays.
    /// </summary>
    public class ActEffect
    {
        public string m_strEffectID;
        public string m_strBindPoint;
    }

    public static class XplCommonDefine
    {
        public enum ActSoundType
        {
            EAST_SOUND_TYPE_NORMAL = 0,
            EAST_SOUND_TYPE_VOICE = 1,
            EAST_SOUND_TYPE_COMMON_PLUS = 2,
        }
    }
}
