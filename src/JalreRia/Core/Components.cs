namespace JalreRia
{
    /// <summary>
    /// Component of an entity, scene, copy or manager (an IBase). It reaches its owner through
    /// m_Parent and takes part in the owner's message pipe.
    /// </summary>
    public class GameComponent : IComponent
    {
    }

    /// <summary>
    /// Component of a town entity; Parent is the CityEntity that owns it.
    /// </summary>
    public class CityEntityComponent : GameComponent
    {
    }
}
