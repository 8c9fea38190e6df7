		//需要击飞时才开启击飞计算
namespace JalreRia
{
	/// <summary>
	/// Accumulates a float value from hits. Once the value reaches the configured critical value,
	/// further overflow is turned into hit-ratio increases sent down the entity.
	/// MSG_CLEARFLOATVALUE resets all of it and forwards a clear message down.
	/// </summary>
	class FloatComp : GameComponent
	{
		protected EntityBase m_trunk;

		private int m_nFloatValue;
		private int m_nAddFloatValue;
		private GameData.FloatData m_floatData;

		private bool m_bIsOverFloat;

		public override void Init(object obj)
		{
			RegisterMsg(MSG.MSG_CLEARFLOATVALUE, OnClearFloatValue);

			m_trunk = (EntityBase)m_Parent;
			m_nFloatValue = 0;
			m_nAddFloatValue = 0;
			m_bIsOverFloat = false;
			m_floatData = gameConfigModel.GetFloatData();
		}

		private GameData.GameConfigData gameConfigModel
		{
			get { return GameData.DataLayer.Instance.gameConfigData; }
		}

		public void OnClearFloatValue()
		{
			m_nFloatValue = 0;
			m_nAddFloatValue = 0;
			m_bIsOverFloat = false;
			m_trunk.ProcessMsg(MSG.MSG_CLEARFLOATVALUE_CPP, MsgDispatchDir.DIR_DOWN);
		}

		public void GetHitFloatValue(int nAddFloatValue)
		{
			CalculateFloatValue(nAddFloatValue);
		}

		public void ClearValue()
		{
			// Unlike OnClearFloatValue, this keeps m_bIsOverFloat and the overflow, so later hits
			// still go to overflow.
			m_nFloatValue = 0;
		}

		private void CalculateFloatValue(int nValue)
		{
			CheckFloatValue(nValue);
			AddFloatValue();
		}

		private void AddFloatValue()
		{
			if (m_bIsOverFloat)
			{
				// A ratio within ±EPSINON counts as zero and skips conversion; the overflow then
				// keeps growing.
				if (m_floatData.nAddRatio >= -GameData.GlobleDefine.EPSINON &&
					m_floatData.nAddRatio <= GameData.GlobleDefine.EPSINON)
					return;
				
				// The division is integer division before the cast, so only whole multiples of
				// nAddFloat count and the modulo below keeps the remainder. Example: nAddFloat 10,
				// ratio 0.5 and overflow 25 give 2 × 0.5 = 1, with 5 carried. An nAddFloat of 0
				// throws DivideByZeroException.
				float fAddValue = (float)(m_nAddFloatValue / m_floatData.nAddFloat) * (float)(m_floatData.nAddRatio);
				
				if(fAddValue > 0.0f)
				{			
					m_trunk.ProcessMsg<float>(MSG.MSG_ADD_HIT_RATIO_CPP, fAddValue, MsgDispatchDir.DIR_DOWN);
				} 

				m_nAddFloatValue %= m_floatData.nAddFloat;
			}
			
		}

		private void CheckFloatValue(int nValue)
		{
			if (m_bIsOverFloat == false)
			{
				m_nFloatValue += nValue;
			
				if(m_nFloatValue >= m_floatData.nCriticalValue)
				{
					// The crossing hit carries its excess: with critical value 100, a value of 90
					// plus a hit of 25 gives overflow 15, which AddFloatValue converts in the same
					// call.
					m_nAddFloatValue = m_nFloatValue - m_floatData.nCriticalValue;
					m_bIsOverFloat = true;
				}
			}
			else
			{
				m_nAddFloatValue += nValue;
			}
		}
	};
}
