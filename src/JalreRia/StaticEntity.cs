/*
 * Entity type adding nothing to EntityBase; its constructor only calls the base constructor.
 */
using protocol.static_entity_def;
using protocol.static_space;

namespace JalreRia
{
    class StaticEntity : EntityBase
    {
        public StaticEntity() : base()
        {

        }
    }
}
