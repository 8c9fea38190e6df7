using System.Collections.Generic;
using GameData;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// Town NPC visibility: an NPC shows once every unlock condition of its town entry holds.
    /// The conditions are built once per NPC from the town data.
    /// </summary>
    public class CitySceneModel : ModelData
    {
        private Dictionary<int, List<UnlockCondition>> m_dictNpcCondition = new Dictionary<int, List<UnlockCondition>>();

        public bool CheckNpcIsUnlock(int npcID)
        {
            List<UnlockCondition> conditions;
            if (!m_dictNpcCondition.TryGetValue(npcID, out conditions))
            {
                CitySceneNpcInfo info = DataLayer.Instance.citySceneData.GetNpcInfo(npcID);
                conditions = UnlockCondition.CreateAllCondition(info != null ? info.strUnlockCondition : null);
                m_dictNpcCondition.Add(npcID, conditions);
            }

            for (int i = 0; i < conditions.Count; i++)
            {
                if (conditions[i] != null && !conditions[i].IsUnlock())
                    return false;
            }
            return true;
        }

        public override void Clear()
        {
            m_dictNpcCondition.Clear();
        }
    }
}
