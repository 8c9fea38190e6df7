using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Sits on an entity's model object and passes the events of its animation clips to the
    /// entity (set through SendMessage("SetEntity", entity)).
    /// </summary>
    public class AnimationEvent : MonoBehaviour
    {
        private EntityBase m_entity = null;

        public EntityBase entity
        {
            get { return m_entity; }
        }

        public void SetEntity(EntityBase entity)
        {
            m_entity = entity;
        }

        /// <summary>
        /// Target of an animation clip event: the int parameter is the AniEventType.
        /// </summary>
        public void OnAniEvent(int nType)
        {
            if (m_entity != null)
            {
                m_entity.OnAnimationEvent((AniEventType)nType);
            }
        }
    }
}
