/*
 * Settings tab kinds and settings UI event kinds, numbered from 0 in declared order.
 */
namespace JalreRia
{
    public enum UIGameSettingType
    {
        Game,
        Showing,
        QuickMsg,
        Video
    }

    public enum UIGameSettingEventType
    {
        TabClick,
        Game_NoticeBtnClick,
        Game_SupportBtnClick,
        Game_ChangeAccountBtnClick,
        Game_UserCenterBtnClick,
        Game_PushSettingBtnClick,
        Game_ChangeRegionBtnClick,
        
        /// <summary>
        /// Showing_BGMTogClick is 7, after TabClick and six Game entries; inserting above shifts
        /// every later value.
        /// </summary>
        Showing_BGMTogClick,
        Showing_SoundTogClick,
        Showing_QualityTogClick,
        Showing_OutLineTogClick,
        Showing_AudioRegionTogClick,
        Showing_LanguageSelectorClick,
        Showing_AudioSelectorClick,
        Showing_NationLangDownloadDone,
        Video_AutoRocordTogClick,
        /// <summary>
        /// AllowObserversTogClick takes 16, and the entries after it keep counting on without a tab
        /// prefix.
        /// </summary>
        AllowObserversTogClick,
        AllowObserversChatTogClick,
        Game_DelPlatFormAccountBtnClick,
        Game_languageToChangeAccountClick,
        defaultNoOpenClick
    }
}
