/*
 * Market model with no fields or behavior beyond those of ModelData.
 */
using Logic;
using protocol;

namespace GameModel
{
    public class MarketData : ModelData
	{
		public MarketData()
        {
        }
    }

}
