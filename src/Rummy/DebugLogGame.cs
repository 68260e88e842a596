using UnityEngine;

namespace Rummy
{
    // Game log lines, optionally tied to the object they came from.
    public static class DebugLogGame
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void Log(string message, Object context)
        {
            Debug.Log(message + " (" + context.name + ")");
        }
    }
}
