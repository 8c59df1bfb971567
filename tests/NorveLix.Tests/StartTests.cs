using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The app's start on the stand-in phone.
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
    }
}
