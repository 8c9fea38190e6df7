/*
 * Looks up patent equipment in the bag model's dictionary, where a missing guid yields null. It
 * also picks a hero SjData entry from the hero template, using the entity's SN attribute as the
 * index and clamping it to the last entry.
 */
using System;
using GameData;
namespace GameModel
{
	public class PatentEquipModel : ModelData
	{
		public override bool Initialize()
		{
            return true;
		}
        public GameData.EquipData GetPatentEquip(long guid)
        {
            EquipData data;
            bagModel.patentEquipDict.TryGetValue(guid, out data);
            return data;
        }

        public GameData.HeroSjData GetPatentEquipSjData(JalreRia.CharacterEntity entity)
        {
            int attrDouble = (int)entity.GetAttrDouble(AttrID.ID_SN);
            int sltId = (int)entity.GetAttrDouble(AttrID.ID_CATEGORY_ID);
            GameData.EntityTempData entityTempData = GameData.DataLayer.Instance.entityTempData;
            HeroTplData heroTplData = entityTempData.GetheroTempData((int)sltId);
            var list = heroTplData.m_listSjData;
            // Clamp: with 3 entries and SN 5 the index becomes 2; with no entries it becomes -1,
            // which the next check turns into null.
            if(list.Count <=attrDouble)
            {
                attrDouble = list.Count-1;
            }
            int nSjIndex = attrDouble; 
            if (list.Count == 0 || nSjIndex == -1)
                return null;
            return list[nSjIndex];
        }
        public BagModelData bagModel
        {
            get
            {
                return ModelLayer.Instance.bagModel;
            }
        }
	}
}
