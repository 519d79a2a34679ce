using System;
using Android.App;
using GameSparks.Core;

namespace Yaht3D.Android.Platform;

/// <summary>
/// The GameSparks SDK's hold on the app: its debug messages go to the console (the device log).
/// </summary>
public class GSPlatform : IGSPlatform
{
    public GSPlatform(Activity activity)
    {
    }

    public void DebugMsg(string message) => Console.WriteLine("GameSparks: " + message);
}
