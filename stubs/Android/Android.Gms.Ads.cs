// Stands in for Google Mobile Ads (the Android.Gms.Ads binding): only the members the game calls. No advert
// network is reached, so every request is answered at once and nothing is drawn. A banner AdView that loads
// takes its ad size in pixels (the desktop counts one pixel per dp). An interstitial loads through its
// callback; showing it writes one line on standard output and then reports it dismissed. No ad unit id is
// ever printed.
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static RequestConfiguration RequestConfiguration { get; set; }

        // There is no SDK to start.
        public static void Initialize(Context context)
        {
        }
    }

    // No advert is served, so the test devices change nothing.
    public sealed class RequestConfiguration : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder SetTestDeviceIds(IList<string> testDeviceIds) => this;

            public RequestConfiguration Build() => new RequestConfiguration();
        }
    }

    public sealed class AdRequest : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public sealed class AdSize : Java.Lang.Object
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        private AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }

    public class AdError : Java.Lang.Object
    {
    }

    public class LoadAdError : AdError
    {
    }

    public abstract class FullScreenContentCallback : Java.Lang.Object
    {
        public virtual void OnAdDismissedFullScreenContent()
        {
        }

        public virtual void OnAdFailedToShowFullScreenContent(AdError adError)
        {
        }
    }

    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }

        public string AdUnitId { get; set; }

        public AdSize AdSize { get; set; }

        public void LoadAd(AdRequest adRequest) => Layout(AdSize.Width, AdSize.Height);
    }
}

namespace Android.Gms.Ads.Interstitial
{
    public abstract class InterstitialAdLoadCallback : Java.Lang.Object
    {
        public virtual void OnAdLoaded(InterstitialAd interstitialAd)
        {
        }

        public virtual void OnAdFailedToLoad(LoadAdError loadAdError)
        {
        }
    }

    public sealed class InterstitialAd : Java.Lang.Object
    {
        private InterstitialAd()
        {
        }

        public FullScreenContentCallback FullScreenContentCallback { get; set; }

        public static void Load(Context context, string adUnitId, AdRequest adRequest, InterstitialAdLoadCallback loadCallback) =>
            loadCallback.OnAdLoaded(new InterstitialAd());

        public void Show(Activity activity)
        {
            Console.WriteLine("Google Mobile Ads: interstitial advert shown");
            FullScreenContentCallback?.OnAdDismissedFullScreenContent();
        }
    }
}
