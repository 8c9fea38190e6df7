/*
 * Holds the game's graphics settings as static state: frame rate, bloom, anti-aliasing, effect
 * quality, battle full-screen effects, role rendering level and resolution. InitSettings loads
 * them from PlayerPrefs, or on first run picks a hardware-based preset, then applies them through
 * SetAllQualitySettingsByLevel, which calls one setter per setting. Each setter stores its value
 * in the static property, pushes it to Unity, URP components or shader globals, writes it back to
 * PlayerPrefs and calls ReportQuality. ReportQuality encodes the current combination as an
 * integer, using the preset arrays to pick the leading digit, and broadcasts it. Post-processing
 * components and the base camera are looked up lazily and cached.
 */
using System;
using GameData;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using GameModel;
using LitJson;
using Global;
using UnityEngine.SceneManagement;
using EffectBridge;

namespace JalreRia
{
public class GraphicsQualityConfig
{
    /// <summary>
    /// These are PlayerPrefs keys: each setter writes its own key and InitSettings reads them back,
    /// so renaming a key loses any value already saved under it.
    /// </summary>
    const string qualityLevelKey = "GameQualityLevel";
    const string frameRateKey = "FrameRate";
    const string bloomKey = "BloomSetting";
    const string antialiasingKey = "AntialiasingMode";
    const string effectQualityKey = "EffectQuality";
    const string battleFullScreenEffectKey = "BattleFullScreenEffect";
    const string roleRenderingLevelKey = "RoleRenderingLevel";
    const string resolutionQualityKey = "ResolutionQuality";

    public static bool isReflectEnable {get; private set;}
    /// <summary>
    /// Set from PlayerPrefs in InitSettings; -1 there means no preset level has ever been saved.
    /// </summary>
    public static int qualityLevel {get; private set;}
    public static int currentRate {get; private set;}
    public static BloomQuality bloomQuality {get; private set;}
    public static AntialiasingMode antiAliasingSetting {get; private set;}
    public static EffectQuality effectQuality {get; private set;}
    public static BattleFullScreenEffect battleFullScreenEffect {get; private set;}
    public static RoleRendingLevel roleRenderingLevel {get; private set;}
    public static RenderingQuality resolutionQuality {get; private set;}

    //高清分辨率
    private const int highResHeight = 1080;
    //降低因子
    private const float downLevel1 = 0.75f;
    private const float downLevel2 = 0.6666667f;
    //低清分辨率
    private const int lowResHeight = 810;
    /// <summary>
    /// Preset signatures compared by CheckScheme, with seven slots in order. The first is a frame
    /// rate code (0 for 60, 1 for 30). The rest are the integer values of bloom, the anti-aliasing
    /// code (FXAA 0, SMAA 1, off 2), effect quality, battle full-screen effect, role rendering
    /// level and resolution quality. The arrays are public and writable, so editing an entry
    /// changes which settings match.
    /// </summary>
    public static int[] very_high_scheme = new int[] {0,0,1,0,0,0,0};
    public static int[] high_scheme = new int[] {0,2,0,0,1,1,0};
    public static int[] middle_scheme = new int[] {1,2,2,1,1,2,1};
    public static int[] low_scheme = new int[] {1,2,2,2,2,2,2};
    /// <summary>
    /// Both values are captured once, when the class initializes and before any SetResolution call.
    /// Every resolution choice is therefore computed from the original screen height and aspect
    /// ratio, never from an already reduced one.
    /// </summary>
    private static int srcHeight = Screen.height;
    private static float m_fRatWH = (float)Screen.width / (float)Screen.height;

    #region 控制器
    private static Bloom globalBloom;
    /// <summary>
    /// Each Global* property fetches its volume component from URP_VolumeManager by type name on
    /// first use and caches it. It fetches again for as long as the result is null.
    /// </summary>
    public static Bloom GlobalBloomComp {
        get {
            if (globalBloom == null)
            {
                globalBloom = URP_VolumeManager.instance.GetVolumeComp<Bloom>(nameof(Bloom));
            }
            return globalBloom;
        }
    }

    private static CustomBlackWhiteFlash globalBlackWhiteFlash;
    public static CustomBlackWhiteFlash GlobalBlackWhiteFlash {
        get {
            if (globalBlackWhiteFlash == null)
            {
                globalBlackWhiteFlash = URP_VolumeManager.instance.GetVolumeComp<CustomBlackWhiteFlash>(nameof(CustomBlackWhiteFlash));
            }
            return globalBlackWhiteFlash;
        }
    }

    private static CustomGhostImage globalGhostImage;
    public static CustomGhostImage GlobalGhostImage {
        get {
            if (globalGhostImage == null)
            {
                globalGhostImage = URP_VolumeManager.instance.GetVolumeComp<CustomGhostImage>(nameof(CustomGhostImage));
            }
            return globalGhostImage;
        }
    }

    private static CustomColorShift globalColorShift;
    public static CustomColorShift GlobalColorShift {
        get {
            if (globalColorShift == null)
            {
                globalColorShift = URP_VolumeManager.instance.GetVolumeComp<CustomColorShift>(nameof(CustomColorShift));
            }
            return globalColorShift;
        }
    }

    private static CustomGaussianBlur globalGaussianBlur;
    public static CustomGaussianBlur GlobalGaussianBlur {
        get {
            if (globalGaussianBlur == null)
            {
                globalGaussianBlur = URP_VolumeManager.instance.GetVolumeComp<CustomGaussianBlur>(nameof(CustomGaussianBlur));
            }
            return globalGaussianBlur;
        }
    }

    private static CustomRadialBlur globalRadialBlur;
    public static CustomRadialBlur GlobalRadialBlur {
        get {
            if (globalRadialBlur == null)
            {
                globalRadialBlur = URP_VolumeManager.instance.GetVolumeComp<CustomRadialBlur>(nameof(CustomRadialBlur));
            }
            return globalRadialBlur;
        }
    }
    #endregion
    private static Camera baseCamera;
    /// <summary>
    /// Caches the camera on the object named "ModelCamera". It looks the camera up again when the
    /// cached one is gone or its URP render type is no longer Base.
    /// </summary>
    public static Camera GetBaseCamera()
    {
        if (baseCamera == null || baseCamera.GetUniversalAdditionalCameraData().renderType != CameraRenderType.Base)
        {
            baseCamera = GameObject.Find("ModelCamera").GetComponent<Camera>();
        }
        return baseCamera;
    }

    /// <summary>
    /// 检查是否符合预设方案
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    public static bool CheckScheme(int[] arr)
    {
        // The frame rate slot passes only for code 0 at 60 fps or code 1 at 30 fps, and the other
        // six settings must equal their slots exactly. For example, 30 fps with every other value
        // equal to low_scheme matches low_scheme.
        bool isFrameRate = false;
        if((arr[0] == 0 && currentRate == 60) || (arr[0] == 1 && currentRate == 30))
        {
            isFrameRate = true;
        }
        return isFrameRate && (int)bloomQuality == arr[1]
            && getAntialiasingMode() == arr[2]
            && (int)effectQuality == arr[3]
            && (int)battleFullScreenEffect == arr[4]
            && (int)roleRenderingLevel == arr[5]
            && (int)resolutionQuality == arr[6];

    }

    /// <summary>
    /// Tries the presets from very high down to low and returns 1 to 4 for the first exact match,
    /// or 0 when the current mix matches none.
    /// </summary>
    public static int GetQualityScheme()
    {
        int qualityId = 0;
        if(CheckScheme(very_high_scheme))
        {
            qualityId = 1;
        }
        else if (CheckScheme(high_scheme))
        {
            qualityId = 2;
        }
        else if (CheckScheme(middle_scheme))
        {
            qualityId = 3;
        }
        else if (CheckScheme(low_scheme))
        {
            qualityId = 4;
        }
        else
        {
            qualityId = 0;
        }
        return qualityId;
    }
    /// <summary>
    /// 获取抗锯齿方式 FXAA 0, SMAA 1, OFF 2
    /// </summary>
    /// <returns></returns>
    public static int getAntialiasingMode()
    {
        // Converts the URP mode to the codes used in the preset arrays, with None mapping to 2;
        // the private overload below does the reverse.
        int m_antiAlias = 0;
        switch (antiAliasingSetting)
        {
            case AntialiasingMode.None:
                m_antiAlias = 2;
                break;
            case AntialiasingMode.FastApproximateAntialiasing:
                m_antiAlias = 0;
                break;
            case AntialiasingMode.SubpixelMorphologicalAntiAliasing:
                m_antiAlias = 1;
                break;
        }
        return m_antiAlias;
    }
    private static AntialiasingMode getAntialiasingMode(int leveId)
    {
        // Unknown ids fall back to FXAA, the same as id 0.
        AntialiasingMode antiAliasMode = AntialiasingMode.FastApproximateAntialiasing; 
        switch (leveId)
        {
            case 0: 
                antiAliasMode = AntialiasingMode.FastApproximateAntialiasing;
                break;
            case 1:
                antiAliasMode = AntialiasingMode.SubpixelMorphologicalAntiAliasing;
                break;
            case 2:
                antiAliasMode = AntialiasingMode.None;
                break;  
            default:
                break;
        }
        return antiAliasMode;
    }
    public static bool SetAntiAliasingSettingById(int levelId)
    {
        AntialiasingMode antiAliasMode = getAntialiasingMode(levelId); 
        return SetAntiAliasingSetting(antiAliasMode);
    }
    #region 画面质量设置
    /// <summary>
    /// 初始化
    /// </summary>
    public static void InitSettings()
    {
        qualityLevel = PlayerPrefs.GetInt(qualityLevelKey, -1);
        //若没有获取质量等级，按照硬件情况设置
        if (qualityLevel == -1)
        {
            // On first run, the hardware-rated level picks a preset, which also applies and saves
            // every individual setting. The level is then saved so that later starts take the
            // other branch.
            int tltQualityLevel = QualityLevelCheck.Instance.GetQualityLevel();
            SetAllQualitySettingsByLevel(tltQualityLevel);

            PlayerPrefs.SetInt(qualityLevelKey, tltQualityLevel);
        }
        //获取并设置玩家个性化设置
        else
        {
            // Later runs restore each setting from its own key, defaulting to 60 fps, FXAA and the
            // high values, then reapply them all.
            currentRate = PlayerPrefs.GetInt(frameRateKey, 60);
            bloomQuality = (BloomQuality)PlayerPrefs.GetInt(bloomKey, (int)BloomQuality.High);
            antiAliasingSetting = (AntialiasingMode)PlayerPrefs.GetInt(antialiasingKey, (int)AntialiasingMode.FastApproximateAntialiasing);
            effectQuality = (EffectQuality)PlayerPrefs.GetInt(effectQualityKey, (int)EffectQuality.High);
            battleFullScreenEffect = (BattleFullScreenEffect)PlayerPrefs.GetInt(battleFullScreenEffectKey, (int)BattleFullScreenEffect.High);
            roleRenderingLevel = (RoleRendingLevel)PlayerPrefs.GetInt(roleRenderingLevelKey, (int)RoleRendingLevel.High);
            resolutionQuality = (RenderingQuality)PlayerPrefs.GetInt(resolutionQualityKey, (int)RenderingQuality._HIGH_GRADING);

            SetAllQualitySettingsByLevel();
        }
        // Reports once more after the setters, each of which may already have reported.
        ReportQuality();
    }

    /// <summary>
    /// 通过游戏质量等级设置质量
    /// </summary>
    /// <param name="qualityLevel"></param>
    public static void SetAllQualitySettingsByLevel(int qualityLevel)
    {
        //超高配（默认值）
        if (qualityLevel == 3)
        {
            // Levels 3, 2, 1 and 0 each overwrite all seven fields. Any other level leaves the
            // current fields unchanged and only reapplies them below.
            currentRate = 60;
            bloomQuality = BloomQuality.High;
            antiAliasingSetting = AntialiasingMode.SubpixelMorphologicalAntiAliasing;
            effectQuality = EffectQuality.High;
            battleFullScreenEffect = BattleFullScreenEffect.High;
            roleRenderingLevel = RoleRendingLevel.High;
            resolutionQuality = RenderingQuality._HIGH_GRADING;
        }
        //较高配
        else if (qualityLevel == 2)
        {
            currentRate = 60;
            bloomQuality = BloomQuality.Off;
            antiAliasingSetting = AntialiasingMode.FastApproximateAntialiasing;
            effectQuality = EffectQuality.High;
            battleFullScreenEffect = BattleFullScreenEffect.Middle;
            roleRenderingLevel = RoleRendingLevel.Mid;
            resolutionQuality = RenderingQuality._HIGH_GRADING;
        }
        //中配
        else if (qualityLevel == 1)
        {
            currentRate = 30;
            bloomQuality = BloomQuality.Off;
            antiAliasingSetting = AntialiasingMode.None;
            effectQuality = EffectQuality.Middle;
            battleFullScreenEffect = BattleFullScreenEffect.Middle;
            roleRenderingLevel = RoleRendingLevel.Low;
            resolutionQuality = RenderingQuality._MID_GRADING;
        }
        //低配
        else if (qualityLevel == 0)
        {
            currentRate = 30;
            bloomQuality = BloomQuality.Off;
            antiAliasingSetting = AntialiasingMode.None;
            effectQuality = EffectQuality.Low;
            battleFullScreenEffect = BattleFullScreenEffect.Low;
            roleRenderingLevel = RoleRendingLevel.Low;
            resolutionQuality = RenderingQuality._LOW_GRADING;
        }

        // Applies the values only after all of them are assigned, so each setter sees the full
        // preset and saves it.
        SetAllQualitySettingsByLevel();
    }

    /// <summary>
    /// 通过定义的参数设置质量
    /// </summary>
    public static void SetAllQualitySettingsByLevel()
    {
        // Each setter saves its value and usually broadcasts a report, so one call can send up to
        // seven reports. A setter that fails, or a frame rate other than 30 or 60, skips its own
        // save and report.
        SwitchFrameRate(currentRate);
        SetBloomQuality(bloomQuality);
        SetAntiAliasingSetting(antiAliasingSetting);
        SetEffectQuality(effectQuality);
        SetBattleFullScreenEffect(battleFullScreenEffect);
        SetRoleRenderingLevel(roleRenderingLevel);
        SetResolutionQuality(resolutionQuality);
    }

    public static int GetQualityId()
    {
        // Builds an eight-digit code. The digits are the preset id (5 when nothing matches), a
        // frame rate digit (1 for 60, otherwise 2), then each of the other six values plus one.
        // For example, 60 fps with FXAA and every enum at 0 matches no preset and gives 51111111;
        // with SMAA instead it matches very_high_scheme and gives 11121111.
        int qualityId = GetQualityScheme();
        if(qualityId == 0) qualityId = 5;
        int currentRateNum = currentRate == 60 ? 1 : 2;
        int bloomQualityNum = (int)bloomQuality + 1;
        int antialiasingModeNum = getAntialiasingMode() + 1;
        int effectQualityNum = (int)effectQuality + 1;
        int battleFullScreenEffectNum = (int)battleFullScreenEffect + 1;
        int roleRenderingLevelNum = (int)roleRenderingLevel + 1;
        int resolutionQualityNum = (int)resolutionQuality + 1;
        string concatArr = qualityId.ToString() 
                + currentRateNum.ToString() 
                + bloomQualityNum.ToString() 
                + antialiasingModeNum.ToString() 
                + effectQualityNum.ToString() 
                + battleFullScreenEffectNum.ToString()
                + roleRenderingLevelNum.ToString()
                + resolutionQualityNum.ToString();
        // Convert.ToInt32 parses the digit string; eight single digits stay within int range.
        return System.Convert.ToInt32(concatArr);
    }

    public static void ReportQuality()
    {
        int qualityId = GetQualityId();
        LSLog.LogFormat("PerfSight SetQuality:{0}", qualityId);
        // Sends the code under the name "PerfSight_SetQuality" to listeners on the global
        // messenger.
        Global.Messenger.Broadcast<string, object>(GMsgID.PerfSight_SetQuality, "PerfSight_SetQuality", qualityId);
    }

    /// <summary>
    /// 设置帧率
    /// </summary>
    /// <param name="frameRate">30或60</param>
    public static void SwitchFrameRate(int frameRate)
    {
        // Only 30 and 60 are accepted. Any other value logs a warning and leaves the rate, the
        // Unity target and the saved value unchanged.
        if (frameRate == 30 || frameRate == 60)
        {
            currentRate = frameRate;
            Application.targetFrameRate = frameRate;
            PlayerPrefs.SetInt(frameRateKey, frameRate);
            ReportQuality();
        }
        else
        {
            LSLog.LogWarning(string.Format("Not Surport target frame: {0}", frameRate));
        }
    }

    /// <summary>
    /// 设置泛光质量
    /// </summary>
    /// <param name="bloomQuality">质量</param>
    /// <returns></returns>
    public static bool SetBloomQuality(BloomQuality bloomQuality)
    {
        // Without the global Bloom component, nothing is stored, saved or reported, and false is
        // returned.
        if (GlobalBloomComp == null)
        {
            LSLog.LogError("<GraphicsQualityConfig.SetBloomQuality> Global Bloom is null");
            return false;
        }

        GraphicsQualityConfig.bloomQuality = bloomQuality;
        switch (bloomQuality)
        {
            case BloomQuality.High:
                // High and Low both only activate the component; this method sets no separate
                // strength for either.
                GlobalBloomComp.active = true;
                break;
            case BloomQuality.Low:
                GlobalBloomComp.active = true;
                break;
            case BloomQuality.Off:
                GlobalBloomComp.active = false;
                break;
        }
        PlayerPrefs.SetInt(bloomKey, (int)bloomQuality);
        ReportQuality();
        return true;
    }

    /// <summary>
    /// 设置抗锯齿
    /// </summary>
    /// <param name="antiAliasingSetting">抗锯齿</param>
    /// <returns></returns>
    public static bool SetAntiAliasingSetting(AntialiasingMode antiAliasingSetting)
    {
        Camera baseCamera = GetBaseCamera();
        if (baseCamera == null)
        {
            LSLog.LogError("<GraphicsQualityConfig.SetAntiAliasingSetting>base camera is null");
            return false;
        }

        GraphicsQualityConfig.antiAliasingSetting = antiAliasingSetting;
        // Writes the mode to the base camera's URP additional camera data, where URP reads
        // per-camera anti-aliasing.
        baseCamera.GetUniversalAdditionalCameraData().antialiasing = antiAliasingSetting;
        PlayerPrefs.SetInt(antialiasingKey, (int)antiAliasingSetting);
        ReportQuality();
        return true;
    }

    /// <summary>
    /// 设置特效质量
    /// </summary>
    /// <param name="effectQuality">质量</param>
    /// <returns></returns>
    public static bool SetEffectQuality(EffectQuality effectQuality)
    {
        GraphicsQualityConfig.effectQuality = effectQuality;
        switch (effectQuality)
        {
            case EffectQuality.High:
                // EffectQualityLevel.globalQualityLevel takes 2, 1 and 0 for high, middle and low.
                // A value outside these three cases leaves it unchanged but is still stored and
                // saved.
                EffectQualityLevel.globalQualityLevel = 2;
                break;
            case EffectQuality.Middle:
                EffectQualityLevel.globalQualityLevel = 1;
                break;            
            case EffectQuality.Low:
                EffectQualityLevel.globalQualityLevel = 0;
                break;
        }
        PlayerPrefs.SetInt(effectQualityKey, (int)effectQuality);
        ReportQuality();
        return true;
    }

    /// <summary>
    /// 设置战斗全屏特效
    /// </summary>
    /// <param name="battleFullScreenEffect"></param>
    /// <returns></returns>
    public static bool SetBattleFullScreenEffect(BattleFullScreenEffect battleFullScreenEffect)
    {
        GraphicsQualityConfig.battleFullScreenEffect = battleFullScreenEffect;
        switch (battleFullScreenEffect)
        {
            case BattleFullScreenEffect.High:
                // High turns on the custom post effects and planar reflection, Middle keeps the
                // post effects without reflection, and Low and Off disable both.
                SetCustomPostEnable(true);
                PlanarReflect.isPlanarReflectEnable = true;
                break;
            case BattleFullScreenEffect.Middle:
                SetCustomPostEnable(true);
                PlanarReflect.isPlanarReflectEnable = false;
                break;
            case BattleFullScreenEffect.Low:
                SetCustomPostEnable(false);
                PlanarReflect.isPlanarReflectEnable = false;
                break;
            case BattleFullScreenEffect.Off:
                SetCustomPostEnable(false);
                PlanarReflect.isPlanarReflectEnable = false;
                break;
        }
        PlayerPrefs.SetInt(battleFullScreenEffectKey, (int)battleFullScreenEffect);
        ReportQuality();
        return true;
    }

    public static void SetRoleRenderingLevel(RoleRendingLevel level)
    {
        roleRenderingLevel = level;
        switch (level) {
            case RoleRendingLevel.High:
                // Shader.globalMaximumLOD caps shader LOD for every shader, so subshaders above
                // 500, 400 or 300 are skipped at high, mid and low.
                Shader.globalMaximumLOD = 500;
                break;

            case RoleRendingLevel.Mid:
                Shader.globalMaximumLOD = 400;
                break;

            case RoleRendingLevel.Low:
                Shader.globalMaximumLOD = 300;
                break;
        }

        PlayerPrefs.SetInt(roleRenderingLevelKey, (int)level);
        ReportQuality();
    }

    public static void SetResolutionQuality(RenderingQuality resolutionQuality)
    {
        GraphicsQualityConfig.resolutionQuality = resolutionQuality;

        switch (resolutionQuality)
        {
            case RenderingQuality._HIGH_GRADING:
                // Each grade caps the height (1080 for high, 810 for mid, 720 for low) and never
                // raises it above the original, while the width keeps the original aspect ratio.
                // For example, a 2400x1080 screen gives 2400x1080 at high, 1800x810 at mid and
                // 1600x720 at low, always fullscreen.
                if (srcHeight > highResHeight)
                {
                    int m_width = (int)(m_fRatWH * highResHeight);
                    Screen.SetResolution(m_width, highResHeight, true);
                }
                else
                {
                    int m_width = (int)(m_fRatWH * srcHeight);
                    Screen.SetResolution(m_width, srcHeight, true);
                }
                break;

            case RenderingQuality._MID_GRADING:
                int resHeightMid = lowResHeight;
                if (srcHeight > resHeightMid)
                {
                    int m_width = (int)(m_fRatWH * resHeightMid);
                    Screen.SetResolution(m_width, resHeightMid, true);
                }
                else
                {
                    int m_width = (int)(m_fRatWH * srcHeight);
                    Screen.SetResolution(m_width, srcHeight, true);
                }
                break;

            case RenderingQuality._LOW_GRADING:
                int resHeightLow = 720;
                if (srcHeight > resHeightLow)
                {
                    int m_width = (int)(m_fRatWH * resHeightLow);
                    Screen.SetResolution(m_width, resHeightLow, true);
                }
                else
                {
                    int m_width = (int)(m_fRatWH * srcHeight);
                    Screen.SetResolution(m_width, srcHeight, true);
                }
                break;
        }
        // Listeners hear about the new resolution before the value is saved and reported.
        Messenger.Broadcast(DgMsgID.FULL_SCREEN_RESOLUTION);
        PlayerPrefs.SetInt(resolutionQualityKey, (int)resolutionQuality);
        ReportQuality();
    }

    /// Shader Variants
    public static void SetRenderingQuality(RenderingQuality renderingQuality)
    {
        // Toggles shader keywords named after the enum values. Only high and low swap them, so any
        // other grade leaves the keywords as they were.
        switch (renderingQuality)
        {
            case RenderingQuality._HIGH_GRADING:
                Shader.EnableKeyword(RenderingQuality._HIGH_GRADING.ToString());
                Shader.DisableKeyword(RenderingQuality._LOW_GRADING.ToString());
                break;
            case RenderingQuality._LOW_GRADING:
                Shader.EnableKeyword(RenderingQuality._LOW_GRADING.ToString());
                Shader.DisableKeyword(RenderingQuality._HIGH_GRADING.ToString());
                break;
        }
    }

    /// <summary>
    /// 设置自定义后处理的生效
    /// </summary>
    /// <param name="isEnable"></param>
    private static void SetCustomPostEnable(bool isEnable)
    {
        // Sets the isEnable parameter on all five custom post components, which is separate from
        // their active flag. Each getter must find its component, or this line throws.
        GlobalBlackWhiteFlash.isEnable.value = isEnable;
        GlobalGhostImage.isEnable.value = isEnable;
        GlobalColorShift.isEnable.value = isEnable;
        GlobalGaussianBlur.isEnable.value = isEnable;
        GlobalRadialBlur.isEnable.value = isEnable;
    }

    /// <summary>
    /// 设置自定义后处理的开关
    /// </summary>
    /// <param name="isActive"></param>
    public static void SetAllCustomPostActive(bool isActive)
    {
        // Toggles the components' active flag, which is independent of the isEnable parameters
        // driven by the battle full-screen effect setting.
        GlobalBlackWhiteFlash.active = isActive;
        GlobalGhostImage.active = isActive;
        GlobalColorShift.active = isActive;
        GlobalGaussianBlur.active = isActive;
        GlobalRadialBlur.active = isActive;
    }
    #endregion 画面质量设置
}
}
