using System.Collections.Generic;
using System.Threading;
using NorveLix.Interfaces;
using NorveLix.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The Android part: push notifications, the platform services and the app's identity.
    /// </summary>
    [Collection("app")]
    public class PlatformTests
    {
        readonly AppFixture _app;

        public PlatformTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void APushMessageShowsItsNotificationAndTappingItHandsItsTypeOn()
        {
            using var phone = _app.StartFresh();
            string handedOn = null;
            phone.Invoke<object>(() =>
            {
                DependencyService.Get<INotificationReceiver>().NotificationReceived += (s, type) => handedOn = type;
                return null;
            });

            phone.Push(new Dictionary<string, string> { { "title", "New lecture" }, { "body", "Heart failure update" }, { "notificationtype", "NewContent" } });
            string screen = phone.Screen();
            Assert.Contains("notification 1 \"New lecture\" \"Heart failure update\" channel=my_notification_channel", screen);

            phone.OpenNotification(1);
            Assert.Equal("NewContent", handedOn);
        }

        [Fact]
        public void APushWithoutItsTypeShowsNothing()
        {
            using var phone = _app.StartFresh();

            phone.Push(new Dictionary<string, string> { { "title", "New lecture" }, { "body", "Heart failure update" } });

            Assert.DoesNotContain("notification 1", phone.Screen());
        }

        [Fact]
        public void ThePhoneRegistersItsPushTokenAndTiesItToTheSignedInMember()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");

            Assert.NotEmpty(Preferences.Get(Constants.DeviceToken, ""));
            Assert.True(SpinWait.SpinUntil(() => Preferences.Get(Constants.DeviceRegistered, false), 5000));
            Assert.True(SpinWait.SpinUntil(() => Preferences.Get("isCustomerIdUpdated", "") == "1", 5000));
        }
    }
}
