/*
 * Returns the GameObject's component of type T when it already has one, adding one only when none
 * is found.
 */
using UnityEngine;

namespace Core
{
    public static class GameObjectExtension
    {
        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }
    }
}
