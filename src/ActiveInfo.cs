using Framework.UEx;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.ParticleSystemJobs;

/// <summary>
/// 全局显示管理 保存显示信息类
/// </summary>
public class ActiveInfo
{
    //bool信息
    public bool bActive = true;
    //位置信息
    public Vector3 pos = Vector3.zero;
    //其他 动画类Animator Animation 粒子系统信息等
    public Animator[] animators = null;
    /// <summary>
    /// These arrays stay null until they are filled, so readers must handle null as well as empty.
    /// </summary>
    public Animation[] animations = null;
    public ParticleSystem[] particles = null;
}
