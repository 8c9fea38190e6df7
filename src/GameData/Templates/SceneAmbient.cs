/*
 * One scene ambient entry: a name, an LSVector position and an is3D flag.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SceneAmbient
    {
        public bool is3D;
        public string name;
        public LSVector position;
    }
}
