/*
 * Opens the app's store listing so the user can rate it, picking the store from the package that
 * installed the app. RateAppInStore records the rating in settings and chooses Amazon or Google
 * Play. Each store method builds a native deep link plus a web address for RateMyApp, which tries
 * the deep link first and opens the web page only when no app handles it.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Uri = Android.Net.Uri;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Android.Platform;

public class RateMyAppService : RateMyAppServiceBase
{
    private readonly Activity _activity;

    public RateMyAppService(Activity activity,
        ISettingsService settingsService,
        INavigationService navigationService)
        : base(settingsService, navigationService) => _activity = activity;

    public override void RateAppInStore()
    {
        // Set before any store is opened, so the flag is recorded even if the store page then
        // fails to open.
        _settingsService.HasUserRatedApp = true;
        string installer = _activity.PackageManager!.GetInstallerPackageName(_activity.PackageName);

        // GetInstallerPackageName can return null for side-loaded installs; the null-conditional
        // keeps that case out of the Amazon branch and the Equals test below, so it lands in the
        // Google Play fallback.
        if (installer?.StartsWith("com.amazon") == true)
        {
            RateOnAmazonAppStore();
        }
        else if ("com.android.vending".Equals(installer))
        {
            // Google Play is the install/update source of the App.
            RateOnGooglePlay();
        }
        else
        {
            // Unknown app store is the install/update source of the App.
            RateOnGooglePlay();
        }
    }

    private void RateOnGooglePlay()
    {
        var googlePlayUrl = $"market://details?id={_activity.ApplicationContext!.PackageName}";
        var googlePlayWebUrl = $"http://play.google.com/store/apps/details?id={_activity.ApplicationContext.PackageName}";

        RateMyApp(googlePlayUrl, googlePlayWebUrl);
    }

    private void RateOnAmazonAppStore()
    {
        var amazonAppStoreUrl = $"amzn://apps/android?p={_activity.ApplicationContext!.PackageName}";
        var amazonAppStoreWebUrl = $"http://www.amazon.com/gp/mas/dl/android?p={_activity.ApplicationContext.PackageName}";

        RateMyApp(amazonAppStoreUrl, amazonAppStoreWebUrl);
    }

    private void RateMyApp(string deeplink, string url)
    {
        var uri = Uri.Parse(deeplink);
        var intent = new Intent(Intent.ActionView, uri);
        // Starts the store in a separate task that is not kept in this app's back stack once the
        // user leaves it.
        intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.MultipleTask | ActivityFlags.NewDocument);

        try
        {
            _activity.StartActivity(intent);
        }
        catch (ActivityNotFoundException)
        {
            // Used when no activity handles the deep-link scheme; this web intent carries none of
            // the flags set above.
            _activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse(url)));
        }
    }
}
