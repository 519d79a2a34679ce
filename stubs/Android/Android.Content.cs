// Stands in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: only the
// members the game calls. On the desktop no app store installed the program (the installer is null),
// and StartActivity has no other app to hand the intent to: it logs the intent on the console and
// records it in StartedIntents, where tests can read it.
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        private readonly List<Intent> _startedIntents = new List<Intent>();
        private PackageManager _packageManager;
        private AssetManager _assets;

        public PackageManager PackageManager => _packageManager ??= new PackageManager();

        // The app's package: the lower-cased name of the assembly that holds the context's class.
        public string PackageName => GetType().Assembly.GetName().Name.ToLowerInvariant();

        public Context ApplicationContext => this;

        public AssetManager Assets => _assets ??= new AssetManager();

        public IReadOnlyList<Intent> StartedIntents
        {
            get { lock (_startedIntents) return _startedIntents.ToArray(); }
        }

        public void StartActivity(Intent intent)
        {
            Console.WriteLine($"StartActivity: {intent}");
            lock (_startedIntents) _startedIntents.Add(intent);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public override string ToString() => $"Intent {{ act={Action} dat={Data} flg=0x{(int)Flags:x} }}";
    }

    [Flags]
    public enum ActivityFlags
    {
        NewDocument = 0x80000,
        MultipleTask = 0x8000000,
        NoHistory = 0x40000000
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public interface IDialogInterface
    {
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager()
        {
        }

        // No store installed the desktop program.
        public string GetInstallerPackageName(string packageName) => null;
    }

    // For the launcher activity's [Activity] attribute.
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android.Content.Res
{
    public sealed class AssetManager : Java.Lang.Object
    {
        internal AssetManager()
        {
        }
    }
}
