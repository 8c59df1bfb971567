using System;
using System.Linq;
using System.Text.RegularExpressions;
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
        /// <summary>
        /// Access tokens live six seconds, so the app's refresh runs during the tests as it does
        /// over a long session.
        /// </summary>
        public const double TokenMinutes = 0.1;

        readonly WebApplication _api;

        /// <summary>
        /// The day the server read its seed, whose dates count from it.
        /// </summary>
        public static DateTime SeedDay { get; private set; }

        public AppFixture()
        {
            SeedDay = DateTime.Today;
            // A fresh phone has no lectures stored on it from an earlier run.
            System.IO.File.Delete(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), NorveLix.Services.Constants.kDatabaseName));
            _api = MobileApi.Server.Build(new[] { "--urls", "http://127.0.0.1:0", "--TokenMinutes", TokenMinutes.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            _api.StartAsync().Wait();
            Environment.SetEnvironmentVariable("NORVELIX_API_URL", _api.Urls.First());
        }

        /// <summary>
        /// Starts the app on a freshly installed phone.
        /// </summary>
        public Phone StartFresh()
        {
            Xamarin.Essentials.DeviceActions.Reset();
            return Settled(Phone.Start());
        }

        /// <summary>
        /// Lets work the app hands to other threads at start (the login page's field reset) finish
        /// before the test types.
        /// </summary>
        public static Phone Settled(Phone phone)
        {
            phone.Quiet = TimeSpan.FromMilliseconds(250);
            phone.WaitIdle();
            return phone;
        }

        /// <summary>
        /// Starts the app and signs the member in through the login page, closing the quick guide
        /// that opens on the first sign-in.
        /// </summary>
        public Phone SignIn(string email, string password, bool closeQuickGuide = true)
        {
            var phone = StartFresh();
            Assert.True(phone.WaitFor("#useremail"), phone.Screen());
            phone.Type("useremail", email);
            phone.Type("password", password);
            phone.Tap("LoginButton");
            phone.WaitIdle();
            if (closeQuickGuide && phone.Screen().Contains("page QuickGuidePage"))
            {
                // The quick guide opens over the library on the first sign-in; the member closes it.
                phone.Tap("BtnClose");
            }

            return phone;
        }

        /// <summary>
        /// What a Device tap takes ("name@n") for the element of that x:Name or picture in the list row or card
        /// that shows the text.
        /// </summary>
        public static string InRow(Phone phone, string text, string nameOrPicture)
        {
            var lines = phone.Screen().Split('\n');
            var target = new Regex("(#|source=)" + Regex.Escape(nameOrPicture) + "(\\s|$)");
            var row = Array.FindLastIndex(lines, Array.FindIndex(lines, l => l.Contains("\"" + text + "\"")), l => Regex.IsMatch(l, "^\\s*(row \\d|ListViewItemHost)"));
            var at = Array.FindIndex(lines, row, target.IsMatch);
            return nameOrPicture + "@" + lines.Take(at).Count(target.IsMatch);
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
