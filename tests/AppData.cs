using System;
using System.IO;

namespace ClickToCall.Tests
{
    /// <summary>Points the application-data folder at a fresh folder before any test reads it.</summary>
    public static class AppData
    {
        public static readonly string Folder;

        static AppData()
        {
            Folder = Path.Combine(Path.GetTempPath(), "clicktocall-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
        }
    }
}
