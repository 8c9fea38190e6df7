// The town files (CityTransform, CityEntityState_Idle, CityEntityState_Run) import LSFrameWork;
// the lockstep framework they use lives in BattleLogic (LSFramework) and GameData (LSVector,
// LSDataHelper), so this namespace declares no types of its own.
namespace LSFrameWork
{
}
