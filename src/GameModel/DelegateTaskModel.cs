/*
 * Model that holds one InvadeInfo as servicerData, null until set.
 */
using protocol;

namespace GameModel
{
	public class DelegateTaskModel : ModelData
	{
        public InvadeInfo servicerData = null;
    }

}
