using System;
using System.IO;

namespace KitchenRivals.Tests
{
    /// <summary>A fresh folder under the system's temporary path, deleted on dispose.</summary>
    public sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kr-tests-" + Guid.NewGuid().ToString("N"));

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            if (Directory.Exists(Path)) { Directory.Delete(Path, true); }
        }
    }
}
