/*
 * Keeps no state of its own; each override only forwards to the ModelData base class.
 */
using UnityEngine;
using Framework;
using GameData;

namespace GameModel
{
    public class TradingSystemModel:ModelData
    {
        public override bool Initialize()
        {
            return base.Initialize();
        }

        public override void Finalized()
        {
            base.Finalized();
        }

        public override void Deserialize()
        {
            base.Deserialize();
        }
    }
}
