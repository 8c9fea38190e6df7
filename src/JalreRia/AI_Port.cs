/*
 * Static helpers that let the AI reach engine randomness and game data: uniform random samples,
 * and a lookup from a state name to its numeric id.
 */
using System;

namespace JalreRia
{
    /// <summary>
    /// AI逻辑与其他模块的接口
    /// </summary>
    public class AI_Port
    {
        /// <summary>
        /// [0.0f, 1.0f]均布取样
        /// </summary>
        /// <returns>[0.0f, 1.0f]</returns>
        static public float MathRandom()
        {
            // Scales a float sample from UnityEngine.Random.Range by 1/100.
            return UnityEngine.Random.Range(0.0f, 101.0f) / 100.0f;
        }

        /// <summary>
        /// [-1.0f, 1.0f]均布取样
        /// </summary>
        /// <returns>[-1.0f, 1.0f]</returns>
        static public float MathSymmetricRandom()
        {
            // Applies the same scaled sample to -1 + 2x.
            return -1.0f + 2.0f * UnityEngine.Random.Range(0.0f, 101.0f) / 100.0f;
        }

        static public int ConvertStringToStateID(string stateID)
        {
            GameData.AIParamData aiParam = GameData.DataLayer.Instance.aiParamData;
            // -1 is the failure result when the parameter table is not loaded or no name is given.
            // It is the same value AIState uses for "no state".
            if (aiParam == null || stateID == null)
                return -1;
            else
                return aiParam.GetStateIDByString(stateID);
        }
    }
}
