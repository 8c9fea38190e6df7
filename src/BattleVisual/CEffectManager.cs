using System;
using AbstractVisual;
using GameData;
using UnityEngine;

namespace BattleVisual
{
    /// <summary>
    /// The engine's effect manager: besides the common effects it plays scene effects at a
    /// position and hands the spawned object to a callback (to move it to a layer).
    /// </summary>
    public class CEffectManager : EffectManager
    {
        /// <summary>
        /// Plays the effect at pos (engine units); bScene marks it as a scene effect that faces
        /// right. onSpawned gets the effect object once it exists (not called when none was made).
        /// </summary>
        public EffectPlayer ActiveEffect(string effectID, ref LVector3 pos, bool bScene, Action<UnityEngine.Object> onSpawned)
        {
            sEffectInit init = sEffectInit.Clear;
            init.vecPos = pos;
            init.bFaceRight = true;
            init.bFollow = !bScene;
            EffectPlayer player = ActiveEffect(effectID, null, ref init);
            CEffectPlayer cPlayer = player as CEffectPlayer;
            if (onSpawned != null && cPlayer != null && cPlayer._objEffect != null)
            {
                onSpawned(cPlayer._objEffect);
            }
            return player;
        }
    }
}
