/*
 * Gets privacy consent through the Google User Messaging Platform SDK on Android. GetConsent
 * retries GetConsentInternal until it succeeds. Each attempt refreshes the consent information
 * and, if a form is available, loads it with a few retries of its own. A loaded form is shown at
 * once when the consent status equals ConsentStatusRequired. _consentInformation and _consentForm
 * are shared across these calls. ChangeConsent only shows something once a form has loaded, and
 * each dismissal triggers a reload. The listener classes at the end wrap C# delegates as Java
 * objects so the SDK can call back into managed code.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Java.Lang;
using Polly;
using Xamarin.Google.UserMesssagingPlatform;
using Yaht3D.SharedGame.Services;
using static Xamarin.Google.UserMesssagingPlatform.IConsentFormOnConsentFormDismissedListener;
using static Xamarin.Google.UserMesssagingPlatform.IConsentInformationOnConsentInfoUpdateSuccessListener;
using static Xamarin.Google.UserMesssagingPlatform.UserMessagingPlatform;

namespace Yaht3D.Droid.Platform
{
    class PrivacyConsentService : IGdprConsentService
    {
        /// <summary>
        /// Compared with ConsentInformation.ConsentStatus in ShowFormIfRequired; only an equal
        /// status shows the form without the user asking.
        /// </summary>
        private const int ConsentStatusRequired = 2;

        private readonly Activity _activity;
        
        /// <summary>
        /// Null until the first GetConsentInternal call and replaced on every attempt, so
        /// IsConsentFormAvailable is false before GetConsent starts.
        /// </summary>
        private IConsentInformation _consentInformation;
        /// <summary>
        /// Null until a LoadForm succeeds, then replaced by each later successful load, including
        /// the reload after dismissal.
        /// </summary>
        private IConsentForm _consentForm;

        public PrivacyConsentService(Activity activity)
        {
            this._activity = activity;
        }

        public bool IsConsentFormAvailable => _consentInformation?.IsConsentFormAvailable ?? false;

        public async Task GetConsent()
        {
            // Catches any exception and retries forever, waiting 2^min(6, attempt) seconds: 2, 4,
            // 8, 16 and 32 s, then 64 s for attempt 6 and every later one. The returned task
            // therefore completes only when an attempt succeeds.
            await Policy
                .Handle<System.Exception>()
                .WaitAndRetryForeverAsync(
                    retryAttempt => TimeSpan.FromSeconds(System.Math.Pow(2, System.Math.Min(6, retryAttempt))),
                    (ex, retryCount, timeSpan) => {})
                .ExecuteAsync(cancel => GetConsentInternal(), System.Threading.CancellationToken.None, true);
        }

        private Task GetConsentInternal()
        {
            // Turns the SDK's success and failure callbacks into one awaitable Task.
            var tcs = new TaskCompletionSource();

            var consentInformationUpdateParams = new ConsentRequestParameters.Builder()
                .SetTagForUnderAgeOfConsent(false)
                .Build();

            // Fetched again on every retry, so the field always holds the latest attempt's consent
            // information.
            _consentInformation = GetConsentInformation(_activity);
            _consentInformation.RequestConsentInfoUpdate(_activity, consentInformationUpdateParams,
                new OnConsentInfoUpdateSuccessListener(async () =>
                {
                    try
                    {
                        // The success callback is an async lambda passed as an Action, so it runs
                        // as async void. Every error must be caught here to reach tcs; otherwise
                        // the outer retry would never see it.
                        if (_consentInformation.IsConsentFormAvailable)
                        {
                            await LoadFormWithRetryLogic();
                        }

                        // Completes only after any form load and automatic show have returned.
                        // With no form available, it completes without loading one.
                        tcs.SetResult();
                    }
                    catch (System.Exception e)
                    {
                        tcs.SetException(e);
                    }
                }),
                new OnConsentInfoUpdateFailureListener(formError =>
                {
                    // Converts the SDK error to an exception, which faults the task and makes
                    // GetConsent wait and retry.
                    tcs.SetException(new System.Exception(formError.Message));
                }));

            return tcs.Task;
        }

        /// <summary>
        /// Shows whatever form is loaded, whatever the consent status; before any load succeeds it
        /// does nothing.
        /// </summary>
        public void ChangeConsent()
        {
            ShowForm();
        }

        private async Task LoadFormWithRetryLogic()
        {
            // Three retries after the first try, so up to four loads, waiting 2, 4 and 8 s. If all
            // fail, the exception reaches the catch in GetConsentInternal and the whole consent
            // request is retried.
            await Policy
                .Handle<System.Exception>()
                .WaitAndRetryAsync(3, //arbitary number chosen limit retries
                    retryAttempt => TimeSpan.FromSeconds(System.Math.Pow(2, System.Math.Min(6, retryAttempt))),
                    (ex, timeSpan) => {})
                .ExecuteAsync(cancel => LoadForm(), System.Threading.CancellationToken.None, true);
        }

        /// <summary>
        /// Used both during consent gathering and after a form is dismissed; success always runs
        /// ShowFormIfRequired.
        /// </summary>
        private Task LoadForm()
        {
            var tcs = new TaskCompletionSource();
            LoadConsentForm(_activity,
                new OnConsentFormLoadSuccessListener(consentForm =>
                {
                    // Stored before ShowFormIfRequired runs, because ShowForm reads the field.
                    _consentForm = consentForm;
                    ShowFormIfRequired();
                    tcs.SetResult();
                }),
                new OnConsentFormLoadFailureListener(formError =>
                {
                    tcs.SetException(new System.Exception(formError.Message));
                }));
            return tcs.Task;
        }

        private void ShowFormIfRequired()
        {
            if (_consentInformation.ConsentStatus == ConsentStatusRequired)
                ShowForm();
        }

        private void ShowForm()
        {
            // The reload after dismissal goes through LoadForm, which runs ShowFormIfRequired
            // again. If the status still equals ConsentStatusRequired, the new form is shown
            // again. The FormError passed to the dismiss callback is ignored.
            _consentForm?.Show(_activity,
                new OnConsentFormDismissedListener( 
                    async formError => {
                        //form no longer needed, so reload for future use; a failed reload (offline, say) keeps the old form
                        try
                        {
                            await LoadForm();
                        }
                        catch (System.Exception)
                        {
                        }
                    }));
        }
    }


    /// <summary>
    /// Each adapter derives from Java.Lang.Object so the SDK can hold and call it, and forwards the
    /// callback straight to the stored delegate.
    /// </summary>
    public class OnConsentInfoUpdateSuccessListener : Java.Lang.Object, IConsentInformationOnConsentInfoUpdateSuccessListener
    {
        private readonly Action _action;
        public OnConsentInfoUpdateSuccessListener(Action action) => _action = action;

        public void OnConsentInfoUpdateSuccess() => _action();
    }

    public class OnConsentInfoUpdateFailureListener : Java.Lang.Object, IConsentInformationOnConsentInfoUpdateFailureListener
    {
        private readonly Action<FormError> _action;
        public OnConsentInfoUpdateFailureListener(Action<FormError> action) => _action = action;

        public void OnConsentInfoUpdateFailure(FormError p0) => _action(p0);
    }

    public class OnConsentFormLoadSuccessListener : Java.Lang.Object, IOnConsentFormLoadSuccessListener
    {
        private readonly Action<IConsentForm> _action;
        public OnConsentFormLoadSuccessListener(Action<IConsentForm> action) => _action = action;

        public void OnConsentFormLoadSuccess(IConsentForm p0) => _action(p0);
    }

    public class OnConsentFormLoadFailureListener : Java.Lang.Object, IOnConsentFormLoadFailureListener
    {
        private readonly Action<FormError> _action;
        public OnConsentFormLoadFailureListener(Action<FormError> action) => _action = action;

        public void OnConsentFormLoadFailure(FormError p0) => _action(p0);
    }

    public class OnConsentFormDismissedListener : Java.Lang.Object, IOnConsentFormDismissedListener
    {
        private readonly Action<FormError?> _action;
        public OnConsentFormDismissedListener(Action<FormError?> action) => _action = action;

        /// <summary>
        /// The dismissal error may be null and is passed on unchanged.
        /// </summary>
        public void OnConsentFormDismissed(FormError? p0) => _action(p0);
    }
}
