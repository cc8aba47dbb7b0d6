/*
 * Registers three wrapped types with a LuaState; call this before any chunk uses them.
 */
using LuaInterface;

public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        TerrominoWrap.Register(L);
        UnityEngine_EventSystems_UIBehaviourWrap.Register(L);
        UnityEngine_EventTypeWrap.Register(L);
    }
}
