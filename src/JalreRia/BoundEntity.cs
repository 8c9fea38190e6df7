/*
 * Unity component that holds one EntityBase reference, set through SetEntity and read through
 * entity. The reference is null until SetEntity runs.
 */
using UnityEngine;

namespace JalreRia
{
    internal class BoundEntity : MonoBehaviour
    {
        public EntityBase entity
        {
            get
            {
                return this._entity;
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void SetEntity(EntityBase entity)
        {
            this._entity = entity;
        }

        private EntityBase _entity = null;
    }
}
