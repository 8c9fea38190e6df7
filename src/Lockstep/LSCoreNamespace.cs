// CLSCommanderVisual and CLSEffectWarning import LSCore; the core types they use are in
// BattleLogic and GameData, so the namespace declares no types.
namespace LSCore
{
}
