/*
 * Drives the app's start through the phone driver and checks what appears. A fresh start must show
 * the login form with no errors. After a sign-in, a new start must land on the main shell, log a
 * User_Logged event that carries a UserId, and load the member's attributes. After a resume, going
 * offline and back online must raise the no-internet toast exactly once. Every test shares the
 * AppFixture of the "app" collection.
 */
using System.Linq;
using HeadlessPhone;
using Microsoft.AppCenter;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The app's start on the stand-in phone: the first page, the restored session and the start-up services.
    /// </summary>
    [Collection("app")]
    public class StartTests
    {
        readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void AFreshInstallOpensOnTheLoginPage()
        {
            using var phone = _app.StartFresh();
            string screen = phone.Screen();

            Assert.Contains("page LoginPage", screen);
            Assert.Contains("#useremail", screen);
            Assert.Contains("#password", screen);
            Assert.Contains("#LoginButton \"LOG IN\"", screen);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ASignedInMemberIsBackOnTheMainTabsAfterARestartWithTheirClaimsLoaded()
        {
            // The phone from SignIn is disposed at once. Only the signed-in state it leaves behind
            // matters here, and the new Phone.Start run below must find the member already signed
            // in.
            _app.SignIn("crna@example.com", "Crna#2024").Dispose();

            using var phone = AppFixture.Settled(Phone.Start());

            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            Assert.Contains(TrackedEvents.Log, line => line.StartsWith("event: User_Logged") && line.Contains("UserId="));
            // The attribute is read inside phone.Invoke and compared with true, so any other value
            // fails the test.
            Assert.True(phone.Invoke(() => NorveLix.Utils.UserAttributes.Instance.IsCRNAUser == true));
        }

        [Fact]
        public void AfterARestartGoingOfflineShowsItsToastOnce()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");
            // Back followed by Resume gives this test its restart. The main shell must show again
            // before the network is toggled.
            phone.Back();
            phone.Resume();
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());

            phone.Offline();
            phone.Online();

            // This Assert.Single overload counts the toasts equal to the message, so one offline
            // and online cycle must produce exactly one toast. Both a duplicate and a missing
            // toast fail.
            Assert.Single(phone.Toasts, NorveLix.Resources.AppResource.SystemNoInternetMessage);
        }
    }
}
