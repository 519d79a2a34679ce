using System.Runtime.CompilerServices;

namespace Yaht3D.Tests
{
    // StorageService and the Preferences stand-in write under LocalApplicationData ($XDG_DATA_HOME on Linux):
    // point it at a fresh temporary folder before any test runs, so the tests never touch the user's data.
    internal static class TestDataFolder
    {
        [ModuleInitializer]
        internal static void Initialise()
        {
            var folder = Directory.CreateTempSubdirectory("Yaht3D.Tests-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            AppDomain.CurrentDomain.ProcessExit += (_, _) =>
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            };
        }
    }
}
