/*
 * A SceneAnimDataPartBase part that carries one animation id, animID.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SADP_CloseAnim : SceneAnimDataPartBase
    {
        public int animID;
    }
}
