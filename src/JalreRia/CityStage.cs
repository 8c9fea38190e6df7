/*
 * A city copy whose only added component is a city state controller; updating simply runs the base
 * copy's update.
 */
using LuaInterface;
using ProtoBuf;
using UnityEngine;


namespace JalreRia
{
    class CityStage : Copy
    {
        public CityStage(StageLayer layer) : base(layer)
        {
        }
        public override void InitComponent()
        {
            m_stateCtrl = AddComponent<CityCopyStateCtrl, CopyStateCtrl>();
        }
		public override void Update()
		{
			base.Update();
		}
	}
}
