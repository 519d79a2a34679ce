// Stands in for Microsoft.AppCenter.Crashes: the game only imports the namespace, so it holds one
// empty class to exist.
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
