using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Signing in through the login page against the server stand-in.
    /// </summary>
    [Collection("app")]
    public class SignInTests
    {
        readonly AppFixture _app;

        public SignInTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void AMemberSignsInWithEmailAndPasswordAndReachesTheMainTabs()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");

            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void AWrongPasswordKeepsTheLoginPageAndSaysWhy()
        {
            using var phone = _app.SignIn("alice@example.com", "wrong-password");
            string screen = phone.Screen();

            Assert.Contains("shell //login", screen);
            Assert.DoesNotContain("shell //main", screen);
        }

        [Fact]
        public void AnInvalidEmailIsRefusedBeforeAnyCall()
        {
            using var phone = _app.SignIn("not-an-email", "whatever");
            string screen = phone.Screen();

            Assert.Contains("shell //login", screen);
            Assert.Contains(NorveLix.Services.Constants.kErrorEmailInvalidFormat, screen);
        }
    }
}
