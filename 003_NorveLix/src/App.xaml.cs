/*
 * Application root that sets up shared services and decides the first screen. The constructor
 * initialises the purchase controller, media player, SVG images and version tracking, then
 * installs the shell and sends the user to the login route unless secure storage marks them as
 * logged in. OnStart starts App Center with one of two key pairs depending on the app variant. It
 * then starts connectivity syncing and loads user attributes; if a customer id exists, it logs a
 * login event and starts the free trial. On Android, OnSleep pops the current page and signals the
 * mini player, while OnResume resets network state.
 */
using NorveLix.HelperClasses;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Services.MD_API_Services;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.CustomPowerAuth.PowerAuthRefit;
using System.Net.Http;
using MediaManager;
using MediaManager.Playback;

namespace NorveLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {

        #region Static Properties
        public static IServiceProvider ServiceProvider { get; set; }

        private static DatabaseHelper database;

        public static InAppPurchase AppPurchaseCtrl { get; set; }

        public static string ImageServerPath { get; } = "https://cdn.syncfusion.com/essential-ui-kit-for-xamarin.forms/common/uikitimages/";

        /// <summary>
        /// Created lazily on first read, with the database file placed in the local application
        /// data folder under the name in Constants.kDatabaseName.
        /// </summary>
        public static DatabaseHelper Database
        {
            get
            {
                if (database == null)
                {
                    database = new DatabaseHelper(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Constants.kDatabaseName));
                }
                return database;
            }
        }

        #endregion

        public App()
        {

            InitializeComponent();           

            // Kept in a static property so other code can reach the purchase singleton through
            // App.
            AppPurchaseCtrl = InAppPurchase.Instance;

            // Reference for Essential UI Kit for Xamarin.Forms controls. 
            SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY_PLACEHOLDER");

            // Init runs on the shared player before its skip step sizes are set: forward 30
            // seconds, back 15 seconds.
            MediaManager.CrossMediaManager.Current.Init();

            MediaManager.CrossMediaManager.Current.StepSizeForward = TimeSpan.FromSeconds(30);

            MediaManager.CrossMediaManager.Current.StepSizeBackward = TimeSpan.FromSeconds(15);

            Xamarin.Forms.Svg.SvgImageSource.RegisterAssembly();

            //Versioning
            VersionTracking.Track();
            // Track has already run here, which SetUpMainPage relies on when it reads
            // IsFirstLaunchEver.
            SetUpMainPage();
        }

        protected override async void OnStart()
        {
            //Configure App Center Services
            if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
            {
                // The App Center key pair depends on which app variant is running.
                AppCenter.Start("android=APPCENTER_ANDROID_SECRET_PLACEHOLDER_1;" + "ios=APPCENTER_IOS_SECRET_PLACEHOLDER_1",
                    typeof(Analytics), typeof(Crashes));
            }
            else
            {
                AppCenter.Start("android=APPCENTER_ANDROID_SECRET_PLACEHOLDER_2;" + "ios=APPCENTER_IOS_SECRET_PLACEHOLDER_2",
                  typeof(Analytics), typeof(Crashes));
            }

            // Handle when your app starts
            InternetConnectivity.Initialize();
            InternetConnectivity.Instance.SyncAPI();

            // Awaited so CustId is loaded before the check below.
            await UserAttributes.Instance.Initialize();

            // The login event and the free trial start only for a known customer.
            if (UserAttributes.Instance.CustId != null)
            {
                Analytics.TrackEvent("User_Logged", new Dictionary<string, string> {
                    { "UserId", UserAttributes.Instance.CustId },
                        { "AppVersion", VersionTracking.CurrentVersion }});

                FreeTrial.Initialize();
            }
        }



        protected async override void OnSleep()
        {
            // The await sits inside a try, so failures are logged instead of escaping this async
            // void method.
            if (Device.RuntimePlatform == Device.Android)
            {
            try
            {
                //When Android app goes from foreground to background state Player page is popping temporarily to trigger meditation page to reload.
                await Shell.Current.Navigation.PopAsync();
                // Sent after the pop so subscribers can decide whether to show the mini player.
                MessagingCenter.Send<MiniPlayerModel>(MiniPlayerModel.GetMiniPlayerModel(), "ShouldIShowMiniPlayer");
                }
                catch (Exception ex)
                {
                    //App Center Crash log
                    ex.AnalyticsLogError("Error while app coming to foreground from background state");
                }
            }
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            InternetConnectivity.ResetAppNetworkStateOnResume();
        }

        private void SetUpMainPage()
        {
            // On the first iOS launch, stored values such as isLogged are cleared so anything left
            // in secure storage from earlier does not count.
            if (Device.RuntimePlatform == "iOS" && VersionTracking.IsFirstLaunchEver)
            {
                SecureStorage.RemoveAll();
            }
            // MainPage must be set first, because Shell.Current below refers to this shell.
            MainPage = new AppShell();

            // Blocks on the read; any value other than "1", including a missing key, routes to
            // login without awaiting navigation.
            if (SecureStorage.GetAsync("isLogged").Result != "1")
            {
                Shell.Current.GoToAsync("//login");
            }
        }
    }
}
