/// <summary>Controller names of panels opened by name from code (global: models use it).</summary>
public static class UIPanelName
{
    public const string UGUI_Prompt_TipsCtrl = "UGUI_Prompt_TipsCtrl";
    public const string UILoadingCtrl = "UILoadingCtrl";
    public const string UICircleCtrl = "UICircleCtrl";
}
