// Stand-in for the Unity engine's Debug, which is not rebuilt here: warnings go to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
