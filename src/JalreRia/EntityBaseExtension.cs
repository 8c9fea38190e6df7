using GameData;

namespace JalreRia
{
    /// <summary>Checks on an entity that the action code asks for.</summary>
    public static class EntityBaseExtension
    {
        /// <summary>
        /// Whether a hit makes the entity react: it is not protected (scripted protection or its
        /// protect time after a knock-down) and not marked as taking no hurt.
        /// </summary>
        public static bool CanBeAttact(this EntityBase entity)
        {
            if (entity == null)
                return false;
            return !entity.IsProtect() && !entity.IsInProtectedTime() && !entity.IsNotHurt();
        }
    }

    /// <summary>Avatar checks of a battle entity.</summary>
    public static class AvatarCompExtension
    {
        /// <summary>
        /// Puts the entity's look on again: with bShowFashion its fashion (FASHION_ID) when it has
        /// one, otherwise the default avatar of its hero template.
        /// </summary>
        public static void CheckAvatar(this AvatarComp avatar, bool bShowFashion = true)
        {
            EntityBase trunk = avatar == null ? null : avatar.m_Parent as EntityBase;
            if (trunk == null)
                return;

            int nFashionID = (int)trunk.GetAttrDouble(AttrID.FASHION_ID);
            if (bShowFashion && nFashionID != 0)
            {
                avatar.ChangeAvatarForShow(nFashionID, false);
                return;
            }

            HeroTplData heroData = DataLayer.Instance.entityTempData.GetheroTempData(trunk.TemplateID);
            if (heroData != null && heroData.m_DefaultAvatar != 0)
                avatar.ChangeAvatarForShow(heroData.m_DefaultAvatar, true);
        }
    }
}
