/*
 * Checks signing in, signing out, remember-me, Touch ID, password reset and session upkeep by
 * driving a headless phone. Results are read back from the screen text and from Xamarin.Essentials
 * SecureStorage, where the access token and an "isLogged" flag are kept. Tests either sign in
 * through AppFixture.SignIn or start at the login page with StartFresh and fill the fields
 * themselves. Some tests reach into the running app's service provider for IMobileApi, or into its
 * local database, to exercise token refresh and offline sync outside the UI.
 */
using System.Threading;
using System.Threading.Tasks;
using ApiSDK;
using HeadlessPhone;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.Services;
using Xamarin.Essentials;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Signing in and out, and what keeps a session going, against the server stand-in.
    /// </summary>
    [Collection("app")]
    public class SignInTests
    {
        /// <summary>
        /// The "app" collection shares this fixture with the other test classes, so accounts and
        /// stored data carry over between tests.
        /// </summary>
        readonly AppFixture _app;

        public SignInTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void AMemberSignsInWithEmailAndPasswordAndReachesTheMainTabs()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");

            // A successful sign-in leaves a stored access token and sets "isLogged" to "1".
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            Assert.NotNull(SecureStorage.GetAsync(Constants.kToken).Result);
            Assert.Equal("1", SecureStorage.GetAsync("isLogged").Result);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void AWrongPasswordKeepsTheLoginPageWithTheServersMessage()
        {
            // The screen is read without waiting, so the fixture's sign-in must already have shown
            // the server's message.
            using var phone = _app.SignIn("alice@example.com", "wrong-password");
            string screen = phone.Screen();

            Assert.Contains("shell //login", screen);
            Assert.Contains("Invalid email or password.", screen);
            // A null flag means the failed attempt never marked the session as logged in.
            Assert.Null(SecureStorage.GetAsync("isLogged").Result);
        }

        [Fact]
        public void EmptyOrMalformedFieldsShowThePagesMessagesWithoutSigningIn()
        {
            // A malformed email and an empty password must show both page messages together, with
            // no sign-in.
            using var phone = _app.SignIn("not-an-email", "");
            string screen = phone.Screen();

            Assert.Contains("shell //login", screen);
            Assert.Contains(Constants.kErrorEmailInvalidFormat, screen);
            Assert.Contains("Password Required", screen);
        }

        [Fact]
        public void AFixedEmailLosesItsFormatMessageAtTheNextTap()
        {
            // A bad email format is shown first, before any server check.
            using var phone = _app.SignIn("dr.kim-at-clinic", "wrong-password");
            Assert.Contains(Constants.kErrorEmailInvalidFormat, phone.Screen());
            // Typing replaces the email. The next tap then must reach the server, whose
            // wrong-password message proves a request went out.
            phone.Type("useremail", "alice@example.com");
            phone.Tap("LoginButton");
            Assert.True(phone.WaitFor("Invalid email or password."), phone.Screen());
            // Once the server message appears, the format message must be gone.
            Assert.DoesNotContain(Constants.kErrorEmailInvalidFormat, phone.Screen());
        }

        [Fact]
        public void RememberMeNeedsBothFieldsAndFillsThemInOnTheNextVisit()
        {
            // Turning remember-me on with empty fields raises a popup, which OK dismisses.
            using var phone = _app.StartFresh();
            phone.Tap("Rememberme_Switch");
            Assert.Contains("popup", phone.Screen());
            phone.Tap("OK");

            // Remember-me is turned on only after both fields are filled, then the member signs
            // in.
            phone.Type("useremail", "alice@example.com");
            phone.Type("password", "Alice#2024");
            phone.Tap("Rememberme_Switch");
            phone.Tap("LoginButton");
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());

            phone.WaitIdle();
            // A quick guide may open after sign-in. It is closed if shown so the account icon can
            // be tapped.
            if (phone.Screen().Contains("page QuickGuidePage"))
            {
                phone.Tap("BtnClose");
            }
            // The account tab is tapped by its icon glyph code, since it has no text.
            phone.Tap(NorveLix.Fonts.WKIconCode.User);
            phone.Tap("Log Out");
            // After logging out, the login page must show the remembered email.
            Assert.True(phone.WaitFor("alice@example.com"), phone.Screen());
            Assert.Contains("shell //login", phone.Screen());
        }

        [Fact]
        public void TouchIdIsEnrolledAfterAPasswordAndThenSignsInOnlyWithTheEnrolledFinger()
        {
            using var phone = _app.StartFresh();
            phone.Type("useremail", "alice@example.com");
            phone.Type("password", "Alice#2024");
            // With both fields filled, the first Touch ID tap offers enrollment, and enabling it
            // returns to the login page.
            phone.Tap("LoginWithTouchIdButton");
            phone.Tap("EnableTouchIDButton");
            Assert.Contains("page LoginPage", phone.Screen());

            phone.Tap("LoginWithTouchIdButton");
            Assert.Contains("fingerprint", phone.Screen());
            // Finger(false) presents a finger that does not match, so the app stays on the login
            // shell.
            phone.Finger(false);
            Assert.Contains("shell //login", phone.Screen());

            phone.Tap("LoginWithTouchIdButton");
            // A matching finger signs in without typing a password.
            phone.Finger(true);
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
        }

        [Fact]
        public void ShowHidePasswordRevealsAndHidesTheTypedPassword()
        {
            using var phone = _app.StartFresh();
            phone.Type("password", "Alice#2024");

            // The password appears in the screen text only while revealed. A second tap must hide
            // it again.
            phone.Tap("ShowHideIcon");
            Assert.Contains("#password \"Alice#2024\"", phone.Screen());
            phone.Tap("ShowHideIcon");
            Assert.DoesNotContain("Alice#2024", phone.Screen());
        }

        [Fact]
        public void AnExpiredAccessTokenIsRefreshedOnceAndARefusedRefreshSignsOut()
        {
            // The wait is the fixture's token lifetime plus half a second, so the token has surely
            // expired when the sleep ends. With a one-minute lifetime, the sleep is 60.5 s.
            var lifetime = System.TimeSpan.FromMinutes(AppFixture.TokenMinutes).Add(System.TimeSpan.FromSeconds(0.5));
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            // Invoke fetches the app's registered IMobileApi from its service provider, so calls
            // run through the app's own client setup.
            var api = phone.Invoke(() => NorveLix.App.ServiceProvider.GetService<IMobileApi>());
            // The token from before expiry is kept to prove the refresh stored a new one.
            string expired = SecureStorage.GetAsync(Constants.kToken).Result;
            Thread.Sleep(lifetime);

            // A non-null Credits result after expiry shows the call succeeded. A changed token
            // shows a refresh took place.
            Assert.NotNull(Task.Run(() => api.Credits()).Result);
            Assert.NotEqual(expired, SecureStorage.GetAsync(Constants.kToken).Result);

            // The stored refresh token is overwritten with a value the server refuses. The second
            // sleep lets the new access token expire too.
            SecureStorage.SetAsync(Constants.kRefreshToken, "refused").Wait();
            Thread.Sleep(lifetime);
            // With refresh refused, the call must throw, the app must return to the login shell,
            // and the flag must be cleared.
            Assert.ThrowsAny<System.Exception>(() => Task.Run(() => api.Credits()).Wait());
            Assert.True(phone.WaitFor("shell //login"), phone.Screen());
            Assert.Null(SecureStorage.GetAsync("isLogged").Result);
        }

        [Fact]
        public void GoingOfflineAndBackShowsItsToastsAndSyncsWhatWasStoredOffline()
        {
            using var phone = _app.SignIn("bob@example.com", "Bob#20245");
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            var api = phone.Invoke(() => NorveLix.App.ServiceProvider.GetService<IMobileApi>());

            // Rows already waiting to sync are reset, so only the row stored below is pushed when
            // the phone reconnects.
            foreach (var pending in NorveLix.App.Database.GetLectureAsyncToSync().Result)
            {
                NorveLix.App.Database.ResetLectureSyncAsync(pending.LectureId).Wait();
            }

            phone.Offline();
            // After Offline the app's connectivity object must report no connection before the row
            // is saved.
            Assert.False(phone.Invoke(() => NorveLix.Utils.InternetConnectivity.Instance.IsConnected));
            // The saved row is flagged SyncAPI with bookmark 30. The server must receive it once
            // the phone is back online.
            NorveLix.App.Database.SaveLectureAsync(new ApiSDK.MyLibrary.LibraryForSP { LectureId = 109, Bookmark = 30, Status = 1, SyncAPI = true }).Wait();
            phone.Online();

            // Both the lost-connection and restored-connection toasts must have been shown.
            Assert.Contains(NorveLix.Resources.AppResource.SystemNoInternetMessage, phone.Toasts);
            Assert.Contains(NorveLix.Resources.AppResource.SystemInternetConnectionRestoredMessage, phone.Toasts);
            // The server is polled for up to 5000 ms until lecture 109's bookmark reads 30.
            Assert.True(SpinWait.SpinUntil(() => Task.Run(() => api.GetLibraryLectureByID(109)).Result.Bookmark == 30, 5000));
            // The stored row has no file: later tests would take lecture 109 for a download.
            NorveLix.App.Database.DeleteLectureAsync(109).Wait();
        }

        [Fact]
        public void ForgotPasswordShowsTheSupportNumbersSendsTheResetAndGoesBackToLogin()
        {
            using var phone = _app.StartFresh();
            phone.Tap("ForgotPassword");
            // The reset page shows support phone numbers before any email is entered.
            Assert.Contains("(800) 555-0100", phone.Screen());

            phone.Type("EmailEntry", "alice@example.com");
            phone.Tap("Submit");
            Assert.Contains("Password reset instructions were sent to alice@example.com.", phone.Screen());
            // Answer dismisses the confirmation alert. The app must then be back on the login
            // page.
            phone.Answer("OK");

            Assert.Contains("page LoginPage", phone.Screen());
        }

        [Fact]
        public void ForgotPasswordForAnEmailNoMemberHasShowsTheServersMessage()
        {
            using var phone = _app.StartFresh();
            phone.Tap("ForgotPassword");
            phone.Type("EmailEntry", "nobody@example.com");
            phone.Tap("Submit");
            // An unknown email shows the server's message in an alert instead of a confirmation.
            Assert.Contains("No account uses that email address.", phone.Screen());
            phone.Answer("OK");
        }

        [Fact]
        public void LogOutFromTheAccountPageEndsTheSessionAndShowsTheLoginPage()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());

            phone.Tap(NorveLix.Fonts.WKIconCode.User);
            // Logging out from the account page must clear both the flag and the access token.
            phone.Tap("Log Out");

            Assert.True(phone.WaitFor("shell //login"), phone.Screen());
            Assert.Null(SecureStorage.GetAsync("isLogged").Result);
            Assert.Null(SecureStorage.GetAsync(Constants.kToken).Result);
        }

        [Fact]
        public void AMemberSigningInAfterAnotherLoggedOutSeesNoLectureOfTheOther()
        {
            // playerbookmark@'s one lecture, opened and minimized to the mini player, is not in alice@'s library.
            using var phone = _app.SignIn("playerbookmark@example.com", "Player#2024");
            // The first member's lecture is opened. An information page that may appear within 3 s
            // is closed first.
            Assert.True(phone.WaitFor("Recognizing Implicit Bias"), phone.Screen());
            phone.Tap("Recognizing Implicit Bias");
            if (phone.WaitFor("page MoreInformationPage", System.TimeSpan.FromSeconds(3)))
            {
                phone.Tap("btnClose");
            }

            // Minimizing leaves the lecture in the mini player while the member logs out.
            phone.Tap("MinimizeButton");
            phone.Tap(NorveLix.Fonts.WKIconCode.User);
            phone.Tap("Log Out");
            Assert.True(phone.WaitFor("shell //login"), phone.Screen());
            // The second member signs in by typing, not through the fixture.
            phone.Type("useremail", "alice@example.com");
            phone.Type("password", "Alice#2024");
            phone.Tap("LoginButton");

            // The test waits for one of the second member's lectures, so the screen is loaded. The
            // first member's lecture must then be absent everywhere, mini player included.
            Assert.True(phone.WaitFor("Sepsis: The First Hour"), phone.Screen());
            Assert.DoesNotContain("Recognizing Implicit Bias", phone.Screen());
        }
    }
}
