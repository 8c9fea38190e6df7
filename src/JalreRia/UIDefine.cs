/*
 * Holds plain UI data: a struct tying an asset string to its UIController, use environment and
 * reload flag, a scene id/type pair, and the eUIImpower enum.
 */
using System;
using UnityEngine;
using Ngui;
using GameData;
using UEGUI;

namespace JalreRia {
public struct sUIUseInfo
{
	public string strAsset;
	public UIController uiCtrl;
	public eUseEnvir eEnvirUse;
	public bool bReload;
}

public struct sUISceneInfo
{
	public int sceneId;
	public EUISceneType type;
}

public enum eUIImpower
{
	Default,
	MainUI,
	Window,
	Panel,
	Dialog,
	Guid,
	Prompt,
	FightUI,
	Tip,
	OverlayUI,
	PopUp,
	Standard,
	ExHigh,
	SHOW,
	HIDE,
	FULLSCREEN,
	FULLSCREEN_BACK,
	/// <summary>
	/// DEFAULT is its own member, 17, distinct from Default, which is 0.
	/// </summary>
	DEFAULT
}
}
