using Android.App;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using Yaht3D.SharedGame;
using Yaht3D.SharedGame.PlatformAbstractions;

namespace Yaht3D.Droid
{
    /// <summary>
    /// The launcher activity: it builds the views the platform services use (the banner AdView and the TextView that
    /// text is rendered with), hands them to the game with the platform dependencies, and runs the game.
    /// </summary>
    [Activity(MainLauncher = true, Label = "Yaht 3D", ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class MainActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var game = new Game1();

            var root = new ViewGroup(this);
            var adView = new AdView(this);
            var textView = new TextView(this);
            root.AddView(adView);
            root.AddView(textView);

            game.PlatformDependencies = new PlatformDependencies(this, root, this, textView, adView);

            SetContentView(root);
            game.Run();
        }
    }
}
