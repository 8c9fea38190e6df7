/*
 * Holds melt records as a list and a queue of MeltStruct, both created empty by the constructor so
 * callers can use them without null checks.
 */
using GameData;
using System;
using System.Collections.Generic;
using System.Collections;

namespace GameModel
{
    public class MeltModel : ModelData
    {
        public List<MeltStruct> melt = null;
        public Queue<MeltStruct> meltInfo = null;

        public MeltModel()
        {
            melt = new List<MeltStruct>();
            meltInfo = new Queue<MeltStruct>();
        }


        public void AddRewardData(List<GameData.ItemData> rewardList)
        {
        }

        public void AddMeltData(Dictionary<Int64, GameData.EquipData> meltDic)
        {
        }
    }

}
