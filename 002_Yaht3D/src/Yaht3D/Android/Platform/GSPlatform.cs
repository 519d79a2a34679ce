using System;
using Android.App;
using GameSparks.Core;

namespace Yaht3D.Android.Platform;

/// <summary>
/// The GameSparks SDK's hold on the app: its debug messages go to the console (the device log).
/// </summary>
public class GSPlatform : IGSPlatform
{
    private readonly Activity _activity;

    public GSPlatform(Activity activity) => _activity = activity;

    public void DebugMsg(string message) => Console.WriteLine("GameSparks: " + message);
}
