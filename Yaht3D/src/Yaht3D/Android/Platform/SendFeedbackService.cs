/*
 * Opens an email draft to support whose subject carries the platform and app version and whose
 * body, after three blank lines for the user's text, lists the device model and OS version.
 */
using Android.App;
using Android.Content;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using Yaht3D.SharedGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Android.Platform;

public class SendFeedbackService : ISendFeedbackService
{
    private readonly Activity _activity;

    public SendFeedbackService(Activity activity) => _activity = activity;

    public void SendFeedback()
    {
        IDeviceInfo deviceInfo = CrossDeviceInfo.Current;

        EmailBuilder emailBuilder = EmailBuilder.Make()
            .To("support@studio.example");

        Intent emailIntent = emailBuilder
            .Subject($"Feedback - Yaht 3D ({deviceInfo.Platform.ToString()} v{deviceInfo.AppVersion})")
            .Body($"\n\n\nModel: {deviceInfo.Model}\nOS: {deviceInfo.Version}")
            .Build();

        // Flagged as a new document so the mail app opens as its own task.
        emailIntent.AddFlags(ActivityFlags.NewDocument);

        _activity.StartActivity(emailIntent);
    }
}
