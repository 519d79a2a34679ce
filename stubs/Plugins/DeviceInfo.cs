// Stands in for Plugin.DeviceInfo (CrossDeviceInfo) and Plugin.DeviceInfo.Abstractions: only the
// members the game calls, with the real values of the machine the program runs on: the platform and
// version of the OS, the hardware model where the OS tells it (Linux DMI; else the processor
// architecture), and the version of the entry (app) assembly.
using System.Reflection;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new OsDeviceInfo();

        private sealed class OsDeviceInfo : IDeviceInfo
        {
            private const string LinuxModelFile = "/sys/devices/virtual/dmi/id/product_name";

            public Platform Platform { get; } =
                OperatingSystem.IsLinux() ? Platform.Linux :
                OperatingSystem.IsWindows() ? Platform.Windows :
                OperatingSystem.IsMacOS() ? Platform.macOS : Platform.Unknown;

            public string AppVersion { get; } =
                (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version?.ToString(3);

            public string Model { get; } =
                File.Exists(LinuxModelFile) ? File.ReadAllText(LinuxModelFile).Trim() : System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString();

            public string Version { get; } = Environment.OSVersion.Version.ToString();
        }
    }
}

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        Platform Platform { get; }

        string AppVersion { get; }

        string Model { get; }

        string Version { get; }
    }

    public enum Platform
    {
        Unknown,
        Linux,
        Windows,
        macOS
    }
}
