// The town files (CityTransform, CityEntityState_Idle, CityEntityState_Run) import LSFrameWork;
// the lockstep framework they use lives in BattleLogic (LSFramework) and GameData (LSVector,
// LSDataHelper). This namespace holds only the framework's notification delegate.
namespace LSFrameWork
{
    /// <summary>A change notification carrying the new value (e.g. CityTransform.OnFaceRightChange).</summary>
    public delegate void LSDelegate<T>(T arg);
}
