// Stand-in for LuaInterface (the Lua scripting bridge). The game imports the namespace; no Lua runs here.
namespace LuaInterface
{
    public class LuaState
    {
    }
}
