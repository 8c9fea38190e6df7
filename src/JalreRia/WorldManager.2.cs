/*
 * Declares the switch, navigation, jump-point and map enums, plus sToBeAddBatchData, a struct
 * carrying scene, part and batch numbers. It has no logic.
 */
using UnityEngine;
using GameData;
using Ngui;

namespace JalreRia {
//传送工具 Point
public enum eSwitchType { ENTERTOWN = 0, JUMP, NPCTRANSMIT, MAPTRANSMIT, PATHTRANSMIT, ROOM }

public enum eNavType
{
	None,
	JumpPoint,
	NPC,
	MapId,
	City,
	CityPos,
}

public enum eNavState
{
	None,
	Run,
	Pause,
	Done,
}

/// <summary>
/// Starts at 1, as eMapType does, so default(eJumpPointType) is 0 and matches no named member.
/// </summary>
public enum eJumpPointType
{
	City = 1,
	Level = 2,
	Adventure = 3,
	PVP = 4,
	LevelExp = 5,
	ArcadeStart = 6,
	GroupSelect = 7,
	SwitchStreet = 8,
	Guild = 9,
}

public enum eMapType
{
	MainCity = 1,//主城
	SubScene = 2,//子场景
	Level = 3,//地下城
	Wild = 4,//野外
	City3D = 5,//3D主城
}

public struct sToBeAddBatchData
{
	public int nSceneID;
	public int nPartID;
	public int nBatch;
}
}
