// Stand-in for the Unity engine's Application, which is not rebuilt here: only the save folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Set by the host (the example or a test) where the engine would set it.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KitchenRivals");
    }
}
