// Stands in for Google's User Messaging Platform binding, Xamarin.Google.UserMesssagingPlatform (the
// binding's name has three s): only the members the game calls. The desktop program runs where no
// consent is required: a consent-info update succeeds at once with ConsentStatus 1 (not required) and
// no consent form; loading a form fails, as there is none. No consent is ever granted or asked for.
using Android.App;
using Android.Content;

namespace Xamarin.Google.UserMesssagingPlatform
{
    public class FormError : Java.Lang.Object
    {
        public FormError(string message) => Message = message;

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
        private static readonly IConsentInformation ConsentInformation = new ConsentNotRequired();

        private UserMessagingPlatform()
        {
        }

        public static IConsentInformation GetConsentInformation(Context context) => ConsentInformation;

        public static void LoadConsentForm(Context context, IOnConsentFormLoadSuccessListener successListener,
            IOnConsentFormLoadFailureListener failureListener) =>
            failureListener.OnConsentFormLoadFailure(new FormError("No available form can be built."));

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

        private sealed class ConsentNotRequired : IConsentInformation
        {
            public int ConsentStatus => 1;

            public bool IsConsentFormAvailable => false;

            public void RequestConsentInfoUpdate(Activity activity, ConsentRequestParameters parameters,
                IConsentInformationOnConsentInfoUpdateSuccessListener onConsentInfoUpdateSuccessListener,
                IConsentInformationOnConsentInfoUpdateFailureListener onConsentInfoUpdateFailureListener) =>
                onConsentInfoUpdateSuccessListener.OnConsentInfoUpdateSuccess();
        }
    }
}
