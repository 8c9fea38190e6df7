/*
 * Builds four kinds of CityEntity: UI show characters, world player characters, jump points and
 * NPCs. Each factory sets identity fields on a new entity, adds a CityTransform keyed by template
 * id, then adds the component set for that kind, ending with CityEntityPreload. Only the UI show
 * entity gets PostInit here; the other three are returned without it. Those three also take a
 * BuddyID from the entity manager's UniqueIndex counter.
 */
namespace JalreRia
{
    using UnityEngine;
    using GameData;

    public class CityEntityFactory {
	    /// <summary>
	    /// Creates a character for UI display at the origin. It has no HUD, shadow or
	    /// delayed-destroy component and no BuddyID; isCreateRole and fashionId are only stored on
	    /// the entity.
	    /// </summary>
	    public static CityEntity CreateUIShowEntity(int tempID, bool isCreateRole, int fashionId = 0) {
            EntityTplData entityData = DataLayer.Instance.entityTempData.GetEntityTempByID(tempID);
		    CityEntity entity = new CityEntity();
		    entity.TemplateID = tempID;
		    entity.Kind = (int)EntityKind.CHARACTER;
		    entity.IsRobot = false;
            entity.IsUIEntity = true;
            entity.IsCreateEntity = isCreateRole;
            entity.FashionAvatarID = fashionId;
			
			//添加EntComponent.
		
		    CityTransform transform = entity.AddComponent<CityTransform>(tempID);
		    transform.Scale = LSVector.One;
		    transform.Pos = LSVector.Zero;
            transform.EnableGroundBlock = true;
            entity.AddComponent<CityAvatarComp>();
            entity.AddComponent<CityBehavior>();
            entity.AddComponent<CityEffectVisual>();
            entity.AddComponent<CityAudio>();
		    entity.AddComponent<CityAttribute>();
            entity.AddComponent<CityRayCastComp>();
            // CityEntityPreload's Init reads Parent.TemplateID and Parent.IsUIEntity, which are
            // set above.
            entity.AddComponent<CityEntityPreload>();
            entity.AddComponent<CityLSModel>();
            // Passes PostInit to every component now that all of them are attached.
            entity.PostInit();
		    return entity;
	    }

	    public static CityEntity CreatePlayerEntity(CityPlayerData cityPlayerData,bool isLocalPlayer) {

            // A template id of zero or less is logged and replaced by 1, so templateId 0 or -3 is
            // looked up and built as template 1.
            if (!(cityPlayerData.templateId > 0))
            {
                LSLog.LogErrorEmphasis("Error 英雄ID不能小于0 ！");
                cityPlayerData.templateId = 1;
            }
            EntityTplData entityData = DataLayer.Instance.entityTempData.GetEntityTempByID(cityPlayerData.templateId);
		    CityEntity entity = new CityEntity();
		    entity.IsLocalPlayer = isLocalPlayer;
		    entity.PlayerGUID = cityPlayerData.playerId;
		    entity.UId = cityPlayerData.uid;
		    entity.PlayerName = cityPlayerData.nickName;
		    entity.FashionAvatarID = cityPlayerData.fashionId;
		    entity.TemplateID = cityPlayerData.templateId;
		    entity.Kind = (int)EntityKind.CHARACTER;
		    entity.IsRobot = false;
			
			//添加EntComponent.
		    CityTransform transform = entity.AddComponent<CityTransform>(cityPlayerData.templateId);
		    transform.Scale = LSVector.One;
		    transform.Pos = cityPlayerData.bornPos;
		    transform.Dir = cityPlayerData.bornDir;
            transform.EnableGroundBlock = true;
            entity.AddComponent<CityAvatarComp>();
            entity.AddComponent<CityDelayDestroyComp>();
            entity.AddComponent<CityBehavior>();
            entity.AddComponent<CityEffectVisual>();
            entity.AddComponent<CityAudio>();
		    entity.AddComponent<CityAttribute>();
		    entity.AddComponent<CityHud>(cityPlayerData);
		    entity.AddComponent<CityShadowComp>(cityPlayerData.templateId);
            entity.AddComponent<CityEntityPreload>();



            // Post-increment: the entity takes the current counter value and the shared counter
            // moves on. For example, UniqueIndex 10 gives BuddyID 10 and leaves 11. A running city
            // game with an entity manager must exist.
            entity.BuddyID = WorldManager.Instance().m_CityGame.city.entityManager.UniqueIndex++;

            return entity;
	    }


	    /// <summary>
	    /// A jump point has no avatar, behavior or audio. Its UId comes from the door id, and its
	    /// attribute is set up from the door info right after it is added.
	    /// </summary>
	    public static CityEntity CreateJumpPoint(CitySceneDoorInfo doorInfo) {
		    JumpPointTplData entityData = DataLayer.Instance.entityTempData.GetEntityTempByID(doorInfo.nTemplateId) as JumpPointTplData;
		    CityEntity entity = new CityEntity();
		    entity.TemplateID = doorInfo.nTemplateId;
		    entity.UId = (uint)doorInfo.nId;
		    entity.Kind = (int)EntityKind.JUMPPOINT;
			
			//添加EntComponent.
		    CityTransform transform = entity.AddComponent<CityTransform>(doorInfo.nTemplateId);
		    transform.Scale = LSVector.One;
		    transform.Pos = doorInfo.jumpPointPosition;
		    var attribute = entity.AddComponent<CityJumpPointAttribute, CityAttribute>();
            attribute.InitFromJumpPoint(doorInfo);
            entity.AddComponent<CityHud>(doorInfo);
            // The pick check receives the door's trigger area as two boxed values, X then Y.
            entity.AddComponent<CityJumpPointEntityPickCheck, CityEntityPickCheck>(new object[] { doorInfo.nTriggerAreaX, doorInfo.nTriggerAreaY });
            entity.AddComponent<CityJumpPointEffectVisual>();
            entity.AddComponent<CityRayCastComp>();
            entity.AddComponent<CityJumpFunctionComp>(doorInfo);
            entity.AddComponent<CityEntityPreload>();
            entity.BuddyID = WorldManager.Instance().m_CityGame.city.entityManager.UniqueIndex++;

            return entity;
	    }

	    public static CityEntity CreateNpcEntity(CitySceneNpcInfo npcInfo) {
			
		    EntityTplData entityData = DataLayer.Instance.entityTempData.GetEntityTempByID(npcInfo.nTemplateId);
		    // A missing template is only logged; the entity is still built with that template id.
		    if (entityData == null)
            {
			    LSLog.LogError(string.Format("buddy表中没有获取到：{0}", npcInfo.nTemplateId));
		    }
		    CityEntity entity = new CityEntity();
		    entity.UId = (uint)npcInfo.nId;
		    entity.TemplateID = npcInfo.nTemplateId;
		    entity.Kind = (int)EntityKind.NPC;
			
			//添加EntComponent.
		    CityTransform transform = entity.AddComponent<CityTransform>(npcInfo.nTemplateId);
		    transform.Scale = LSVector.One;
		    transform.Pos = npcInfo.vecPos;
		    var attribute = entity.AddComponent<CityFunctionAttribute, CityAttribute>();
            attribute.InitFromFunction(npcInfo);
            // NPCs pass four values: the trigger area X and Y, then the HUD trigger area X and Y.
            entity.AddComponent<CityNpcEntityPickCheck, CityEntityPickCheck>(new object[] { npcInfo.nTriggerAreaX, npcInfo.nTriggerAreaY, npcInfo.nHudTriggerAreaX, npcInfo.nHudTriggerAreaY });

            entity.AddComponent<CityAvatarComp>();
            entity.AddComponent<CityBehavior>();
            entity.AddComponent<CityAudio>();
            entity.AddComponent<CityRayCastComp>();
            entity.AddComponent<CityHud>(npcInfo);
            entity.AddComponent<CityNpcFunctionComp>(npcInfo);
            entity.AddComponent<CityShadowComp>(npcInfo.nTemplateId);
            entity.AddComponent<CityEntityPreload>();

            entity.BuddyID = WorldManager.Instance().m_CityGame.city.entityManager.UniqueIndex++;

			return entity;
	    }
    }
}
