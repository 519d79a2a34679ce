using Android.App;
using Android.Content;
using Plugin.DeviceInfo;
using Xunit;
using Yaht3D.Android.Platform;

namespace Yaht3D.Tests
{
    public class PlatformServicesTests
    {
        private readonly Activity _activity = new Activity();

        [Fact]
        public void SendFeedbackStartsAMailtoIntentCarryingThePlatformAndVersion()
        {
            new SendFeedbackService(_activity).SendFeedback();

            var intent = Assert.Single(_activity.StartedIntents);
            Assert.Equal(Intent.ActionSendto, intent.Action);
            var mail = Uri.UnescapeDataString(intent.Data.ToString());
            var device = CrossDeviceInfo.Current;
            Assert.StartsWith("mailto:support@studio.example?subject=", mail);
            Assert.Contains($"Feedback - Yaht 3D ({device.Platform} v{device.AppVersion})&body=", mail);
            Assert.Contains($"Model: {device.Model}\r\nOS: {device.Version}", mail);
        }
    }
}
