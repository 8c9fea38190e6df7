/*
 * Names two model scale settings: default_config is 0 and buff is 1.
 */
namespace BattleVisual
{
	public enum ModelScaleFactor
	{
		default_config,
		buff
	}
}
