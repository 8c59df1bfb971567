/*
 * Starts the Forms app on Android and connects it to the platform. OnCreate sets up the plugins
 * and Forms, builds the shared service provider only when the process has none yet, and creates
 * the notification channel. It then loads the app, passes on any notification type carried by the
 * launching intent, and registers the phone for push. Because the activity is SingleTop, a
 * notification tapped while it is already on top arrives through OnNewIntent rather than a new
 * OnCreate, so both paths hand their intent to HandNotificationOn.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using BelneLio.Droid.Renderer;
using BelneLio.Droid.Utils;
using ApiSDK;
using ApiSDK.Login;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.Controls;
using NorveLix.Interfaces;
using NorveLix.Services;
using NorveLix.Services.MD_API_Services;
using NorveLix.Utils;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(MessageAndroid))]
[assembly: Dependency(typeof(LodingPageServiceDroid))]
[assembly: Dependency(typeof(SaveFile))]
[assembly: Dependency(typeof(BelneLio.Droid.Utils.AppInfo))]
[assembly: Dependency(typeof(NotificationReceiver))]
[assembly: Dependency(typeof(TextMeterImplementation))]
[assembly: Dependency(typeof(KeyboardHelper))]
[assembly: ExportRenderer(typeof(MyLabel), typeof(MyLabelRenderer))]
[assembly: ExportRenderer(typeof(MySearchBar), typeof(MySearchBarRenderer))]
[assembly: ExportRenderer(typeof(SortByListView), typeof(SortByListViewRenderer))]
[assembly: ExportRenderer(typeof(MyListView), typeof(MyListViewRendererDroid))]
[assembly: ExportRenderer(typeof(BorderlessEditor), typeof(BorderlessEditorRenderer))]
[assembly: ExportRenderer(typeof(MyViewCell), typeof(CardViewRenderer))]

namespace NorveLix.Droid
{
    /// <summary>
    /// The app's start on Android: sets up the platform services, builds the app's services, creates
    /// the notification channel and loads the app; hands on the type of a tapped notification.
    /// </summary>
    [Activity(Label = "BelneLio", Theme = "@style/MainTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The channel the push notifications are posted on.
        /// </summary>
        internal static readonly string CHANNEL_ID = "my_notification_channel";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            // The resolver is a lambda, so the fingerprint plugin gets whichever activity is
            // current when it asks, not this instance fixed at start.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.Forms.Svg.Droid.SvgImage.Init();

            // One set of services a process: the app's singletons keep the client they were made with.
            NorveLix.App.ServiceProvider ??= ApiServices.BuildServiceProvider();
            CreateNotificationChannel();

            // The launching intent is read only after LoadApplication, so the Forms app exists
            // when the receiver raises the event. RegisterPhone goes last and is not awaited, so
            // start-up does not wait on the network.
            LoadApplication(new NorveLix.App());
            HandNotificationOn(Intent);
            RegisterPhone();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            HandNotificationOn(intent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwarding the result lets Xamarin.Essentials finish the permission requests it
            // started.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        void CreateNotificationChannel()
        {
            // Notification channels exist only from Android 8.0 (API 26); older versions post
            // without one, so nothing is created there.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }
            // Creating a channel whose id already exists does not add a second one, so this runs
            // on every start.
            var channel = new NotificationChannel(CHANNEL_ID, "BelneLio", NotificationImportance.Default);
            ((NotificationManager)GetSystemService(NotificationService)).CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Tells the server once which phone (its push token, platform and app version) the app runs on.
        /// </summary>
        async void RegisterPhone()
        {
            // An empty token means none has been stored yet, and a true DeviceRegistered flag
            // means an earlier call succeeded; either way nothing is sent. The token then serves
            // as both DeviceId and DeviceToken.
            string token = Preferences.Get(Constants.DeviceToken, "");
            if (string.IsNullOrEmpty(token) || Preferences.Get(Constants.DeviceRegistered, false))
            {
                return;
            }
            try
            {
                var request = new UserPhoneLogRequest { DeviceId = token, DeviceToken = token, Platform = Device.RuntimePlatform, AppVersion = VersionTracking.CurrentVersion };
                var response = await NorveLix.App.ServiceProvider.GetService<IMobileApi>().AddUserPhoneLog(request, AppManager.Instance.AppName);
                // The flag stores the HTTP outcome, so a non-success response leaves it false and
                // the next start sends the registration again; a thrown exception leaves it
                // unchanged.
                Preferences.Set(Constants.DeviceRegistered, response.IsSuccessStatusCode);
            }
            catch (Exception ex)
            {
                // In an async void method, exceptions cannot reach a caller, so they are logged
                // here instead.
                ex.AnalyticsLogError("Error while registering the phone for push messages");
            }
        }

        /// <summary>
        /// A notification that opened the app carries its type; the app's receiver hears of it.
        /// </summary>
        void HandNotificationOn(Intent intent)
        {
            // The intent may be null, and an intent without a "notificationType" extra gives null,
            // which the check below skips.
            string notificationType = intent?.GetStringExtra("notificationType");
            if (!string.IsNullOrEmpty(notificationType))
            {
                // If DependencyService resolves no receiver, the notification type is dropped.
                DependencyService.Get<INotificationReceiver>()?.RaiseNotificationReceived(notificationType);
            }
        }
    }
}
