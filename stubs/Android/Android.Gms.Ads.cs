// Stands in for Google Mobile Ads' Android.Gms.Ads.AdView (the banner view): the game uses it only as
// a view that it hands on.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }
    }
}
