// Stands in for Google's User Messaging Platform binding, Xamarin.Google.UserMesssagingPlatform (the
// binding's name has three s): only the members the game calls. No consent server is reached: a
// consent-info update succeeds at once with ConsentStatus 3 (obtained, so no form is forced at start)
// and a consent form available; loading the form succeeds, and showing it writes one line on standard
// output and then reports it dismissed. Nothing is asked of the player.
using Android.App;
using Android.Content;

namespace Xamarin.Google.UserMesssagingPlatform
{
    public class FormError : Java.Lang.Object
    {
        public string Message { get; }
    }

    public interface IConsentInformation
    {
        // 0 unknown, 1 not required, 2 required, 3 obtained
        int ConsentStatus { get; }

        bool IsConsentFormAvailable { get; }

        void RequestConsentInfoUpdate(Activity activity, ConsentRequestParameters parameters,
            IConsentInformationOnConsentInfoUpdateSuccessListener onConsentInfoUpdateSuccessListener,
            IConsentInformationOnConsentInfoUpdateFailureListener onConsentInfoUpdateFailureListener);
    }

    public interface IConsentForm
    {
        void Show(Activity activity, IConsentFormOnConsentFormDismissedListener onConsentFormDismissedListener);
    }

    public sealed class ConsentRequestParameters : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder SetTagForUnderAgeOfConsent(bool tagForUnderAgeOfConsent) => this;

            public ConsentRequestParameters Build() => new ConsentRequestParameters();
        }
    }

    public interface IConsentInformationOnConsentInfoUpdateSuccessListener
    {
        void OnConsentInfoUpdateSuccess();
    }

    public interface IConsentInformationOnConsentInfoUpdateFailureListener
    {
        void OnConsentInfoUpdateFailure(FormError p0);
    }

    public interface IConsentFormOnConsentFormDismissedListener
    {
        void OnConsentFormDismissed(FormError p0);
    }

    public sealed class UserMessagingPlatform : Java.Lang.Object
    {
        private static readonly IConsentInformation ConsentInformation = new ConsentObtained();

        private UserMessagingPlatform()
        {
        }

        public static IConsentInformation GetConsentInformation(Context context) => ConsentInformation;

        public static void LoadConsentForm(Context context, IOnConsentFormLoadSuccessListener successListener,
            IOnConsentFormLoadFailureListener failureListener) =>
            successListener.OnConsentFormLoadSuccess(new ConsentForm());

        public interface IOnConsentFormLoadSuccessListener
        {
            void OnConsentFormLoadSuccess(IConsentForm p0);
        }

        public interface IOnConsentFormLoadFailureListener
        {
            void OnConsentFormLoadFailure(FormError p0);
        }

        public interface IOnConsentFormDismissedListener : IConsentFormOnConsentFormDismissedListener
        {
        }

        private sealed class ConsentObtained : IConsentInformation
        {
            public int ConsentStatus => 3;

            public bool IsConsentFormAvailable => true;

            public void RequestConsentInfoUpdate(Activity activity, ConsentRequestParameters parameters,
                IConsentInformationOnConsentInfoUpdateSuccessListener onConsentInfoUpdateSuccessListener,
                IConsentInformationOnConsentInfoUpdateFailureListener onConsentInfoUpdateFailureListener) =>
                onConsentInfoUpdateSuccessListener.OnConsentInfoUpdateSuccess();
        }

        private sealed class ConsentForm : IConsentForm
        {
            public void Show(Activity activity, IConsentFormOnConsentFormDismissedListener onConsentFormDismissedListener)
            {
                Console.WriteLine("User Messaging Platform: consent form shown");
                onConsentFormDismissedListener.OnConsentFormDismissed(null);
            }
        }
    }
}
