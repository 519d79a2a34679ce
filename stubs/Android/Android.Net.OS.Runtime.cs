// Stands in for Mono.Android's Android.Net (Uri), Android.OS (Bundle) and Android.Runtime: only the
// members the game calls.
namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private const string Unreserved = "_-!.~'()*";
        private readonly string _uri;

        private Uri(string uri) => _uri = uri;

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        // Android's Uri.encode: UTF-8, every byte %-encoded (upper-case hex) except A-Z a-z 0-9 _-!.~'()*
        public static string Encode(string s)
        {
            if (s == null) return null;
            var encoded = new System.Text.StringBuilder(s.Length);
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(s))
            {
                var c = (char)b;
                if (char.IsAsciiLetterOrDigit(c) || Unreserved.Contains(c)) encoded.Append(c);
                else encoded.Append('%').Append(b.ToString("X2"));
            }
            return encoded.ToString();
        }

        public override string ToString() => _uri;
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        // On Android this re-bases library resource ids at start-up; the desktop app has only its own
        // ids (the constants of its Resource class), so there is nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}
