/*
 * Caches city entities built for UI display, reuses them by template id, and toggles bloom on the
 * global URP volume. GetShowEntity reuses a cached entity with the same template id that is not
 * currently displayed and updates its fashion if needed. Otherwise it creates one through
 * CityEntityFactory and caches it. DoRemoveAllEntity tears down every cached entity's components
 * and empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace JalreRia  
{
    public class UICityEntityManager
    {
        /// <summary>
        /// Holds no duplicates and no nulls; AddToCityEntityList enforces both.
        /// </summary>
        private List<CityEntity> allEntityList = new List<CityEntity>();
        public void DoRemoveAllEntity()
        {
            foreach (var entity in allEntityList)
            {
                entity.RemoveAllComp();
            }
            allEntityList.Clear();
        }

        public CityEntity GetShowEntity(int id, bool isCreateRole, int fashionId = 0)
        {
            var entity = GetEntityByTemplateId(id);
            if (entity == null)
            {  
                entity = CityEntityFactory.CreateUIShowEntity(id, isCreateRole, fashionId);
                AddToCityEntityList(entity);
            }
            else
            {
                // Fashion is refreshed only when the id differs; e.g. a cached entity with fashion
                // 5 that is asked for 0 is set to 0 and refreshed.
                if (entity.FashionAvatarID != fashionId)
                {
                    entity.FashionAvatarID = fashionId;
                    entity.RefreshFashion(false);
                }
            }
            return entity;
        }

        public void AddToCityEntityList(CityEntity entity)
        {
            if(entity != null && !allEntityList.Contains(entity))
            {
                allEntityList.Add(entity);
            }
        }

        public CityEntity GetEntityByTemplateId(int id)
        {
            for (int i = 0; i < allEntityList.Count; ++i)
            {
                // Entities being displayed are skipped, so two requests for the same template
                // while the first is shown yield two separate entities.
                if (allEntityList[i].TemplateID == id &&  !allEntityList[i].IsDisplay )
                {
                    return allEntityList[i];
                }

            }

            return null;
        }

        public static void DoRenderSetting(bool isUIScene)
        {
            // URP setting
            Bloom bloom = null;
            // If the profile has no Bloom override, TryGet returns false and nothing changes.
            bool result = URP_VolumeManager.instance.GlobalVolume.profile.TryGet(out bloom);
            if(result)
            {
                // Bloom is on for UI scenes and off otherwise.
                if(isUIScene)
                {
                    bloom.active = true;
                }
                else
                {
                    bloom.active = false;
                }
            }
        }
       
    }
}
