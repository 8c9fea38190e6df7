/*
 * Value struct pairing a missile id with its EntityBase.
 */
namespace JalreRia
{
	public struct CreatedMissile
	{
		public int missileID;
		public EntityBase entity;
	};
}
