namespace GameFramework
{
    /// <summary>
    /// Component base used by the trigger components; it is added to entities like any other
    /// component.
    /// </summary>
    public class IComponent : JalreRia.IComponent
    {
    }

    public class GameComponent : JalreRia.GameComponent
    {
    }
}
