/*
 * Forwards the message unchanged to Unity's Debug.Log.
 */
using UnityEngine;

namespace Log
{
    public static class LogDebug
    {
        public static void Print(string message)
        {
            Debug.Log(message);
        }
    }
}
