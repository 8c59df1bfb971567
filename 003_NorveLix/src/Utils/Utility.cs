using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NorveLix.Interfaces;
using NorveLix.Services;
using NorveLix.Services.Resource;
using NorveLix.ViewModels;
using NorveLix.Views.ActivityIndicator;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Utils
{
    /// <summary>
    /// App-wide helpers: the running app variant, toasts and the loading overlay, the signed-in
    /// member's claims, dates and lecture expiry, and message templates.
    /// </summary>
    public static partial class Utility
    {
        static ContentPage _loadingPage;

        /// <summary>
        /// True while an auto-updating playlist is being refreshed.
        /// </summary>
        public static bool IsAutoLoadPlaylistUpdating { get; set; }

        /// <summary>
        /// The running app variant ("BelneLio", "PrisanexClinicalPulse"), from the platform; never null.
        /// </summary>
        public static string GetExecutingApp()
        {
            return DependencyService.Get<IAppInfo>()?.AppName() ?? Constants.kBelneLioAppName;
        }

        /// <summary>
        /// Shows a short message.
        /// </summary>
        public static Task ShortAlert(string message)
        {
            DependencyService.Get<IMessage>()?.ShortAlert(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows a message for about the given number of seconds.
        /// </summary>
        public static Task ShortAlert(string message, int delaySeconds)
        {
            DependencyService.Get<IMessage>()?.ShortAlert(message, delaySeconds);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Puts the loading indicator over the current page.
        /// </summary>
        public static Task ShowLoadingPage()
        {
            // The platform's dialog may only be touched on the UI thread.
            return Device.InvokeOnMainThreadAsync(() =>
            {
                var service = DependencyService.Get<ILodingPageService>();
                if (_loadingPage == null)
                {
                    _loadingPage = new LoadingIndicatorType1();
                    service?.InitLoadingPage(_loadingPage);
                }
                service?.ShowLoadingPage(_loadingPage);
            });
        }

        /// <summary>
        /// Takes the loading indicator away.
        /// </summary>
        public static Task HideLoadingPage()
        {
            return Device.InvokeOnMainThreadAsync(() => DependencyService.Get<ILodingPageService>()?.HideLoadingPage());
        }

        /// <summary>
        /// The value of a claim of the stored access token, or null when signed out or absent.
        /// </summary>
        public static async Task<string> GetClaimValue(string type)
        {
            string token = await SecureStorage.GetAsync(Constants.kToken);
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            try
            {
                string payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))[type]?.ToString();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while reading a claim of the access token.");
                return null;
            }
        }

        /// <summary>
        /// Whether the lecture's credit expired: the CRNA date for CRNA members, the other date for the rest.
        /// A missing or unreadable date never expires.
        /// </summary>
        public static bool CheckIfLectureExpired(string expirationDateCrna, string expirationDate)
        {
            try
            {
                var date = FormatDateFromString(UserAttributes.Instance.IsCRNAUser == true ? expirationDateCrna : expirationDate);
                return date != DateTime.MinValue && date < DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorUtilityCheckingIsLectureExpired);
                return false;
            }
        }

        /// <summary>
        /// Reads a server date in one of Constants.DateFormats (or ISO); empty or unreadable gives MinValue.
        /// </summary>
        public static DateTime FormatDateFromString(string date)
        {
            if (string.IsNullOrWhiteSpace(date))
            {
                return DateTime.MinValue;
            }
            if (DateTime.TryParseExact(date.Trim(), Constants.DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var exact))
            {
                return exact;
            }
            return DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed) ? parsed : DateTime.MinValue;
        }

        /// <summary>
        /// Writes the embedded resource of that name into targetDir under the same name.
        /// </summary>
        public static void ExtractSaveResource(string resourceName, string targetDir)
        {
            using (var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return;
                }
                Directory.CreateDirectory(targetDir);
                using (var file = File.Create(Path.Combine(targetDir, resourceName)))
                {
                    stream.CopyTo(file);
                }
            }
        }

        /// <summary>
        /// The server refused the member's tokens: sign out and show the login page.
        /// </summary>
        public static void HandleUnautorizedError()
        {
            ((Shell.Current as AppShell)?.BindingContext as ShellViewModel)?.LogOut();
        }

        /// <summary>
        /// Puts each token's value in place of its key ("{score}") in the template.
        /// </summary>
        public static string ReplaceTokens(string template, Dictionary<string, string> tokens)
        {
            return tokens.Aggregate(template ?? string.Empty, (text, token) => text.Replace(token.Key, token.Value));
        }

        /// <summary>
        /// In the PrisaNex app, names the app's own brand where the text names the other's; unchanged elsewhere.
        /// </summary>
        public static string replaceADWithLC(this string text)
        {
            if (string.IsNullOrEmpty(text) || !AppManager.Instance.IsPrisaNexClinicalPulseApp)
            {
                return text;
            }
            string brand = ResourceService.GetString(Constants.PrisanexIdentifier);
            foreach (var key in new[] { Constants.AudioHiphenDigestReplaceIdentifier, Constants.AudioSpaceDigestReplaceIdentifier, Constants.BelneLioReplaceIdentifier })
            {
                string other = ResourceService.GetString(key);
                if (!string.IsNullOrEmpty(other) && !string.IsNullOrEmpty(brand) && !brand.Contains(other))
                {
                    text = text.Replace(other, brand);
                }
            }
            return text;
        }
    }
}
