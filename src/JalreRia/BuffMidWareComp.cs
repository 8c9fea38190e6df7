/*
 * Game component holding only an aura-data field, initially null, and an empty constructor.
 */
using SceneBridge;
using GameData;

namespace JalreRia
{
	class BuffMidWareComp:GameComponent
	{
		private AuraData m_dataAura = null;
		public BuffMidWareComp()
		{}
	}
}
