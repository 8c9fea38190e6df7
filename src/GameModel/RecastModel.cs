/*
 * Holds recast records as a list of RecastStruct, created empty at construction.
 */
using GameData;
using System.Collections.Generic;

namespace GameModel
{
    public class RecastModel : ModelData
    {
        public List<RecastStruct> recast = null;

        public RecastModel()
        {
            recast = new List<RecastStruct>();
        }

    }
}
