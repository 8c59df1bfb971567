using System;
using System.Linq;
using HeadlessPhone;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorveLix.Tests
{
    /// <summary>
    /// One server stand-in on a loopback port for the whole run; the app reads its address from
    /// NORVELIX_API_URL as it does when started from the README.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        readonly WebApplication _api;

        public AppFixture()
        {
            _api = MobileApi.Server.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("NORVELIX_API_URL", _api.Urls.First());
        }

        /// <summary>
        /// Starts the app on a freshly installed phone.
        /// </summary>
        public Phone StartFresh()
        {
            Xamarin.Essentials.DeviceActions.Reset();
            return Phone.Start();
        }

        /// <summary>
        /// Starts the app and signs the member in through the login page.
        /// </summary>
        public Phone SignIn(string email, string password)
        {
            var phone = StartFresh();
            phone.Type("useremail", email);
            phone.Type("password", password);
            phone.Tap("LoginButton");
            phone.WaitIdle();
            return phone;
        }

        public void Dispose()
        {
            _api.StopAsync().Wait();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
