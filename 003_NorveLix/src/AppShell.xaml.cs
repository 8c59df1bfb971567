using System;
using System.Threading.Tasks;
using ApiSDK;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.Services;
using NorveLix.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix
{
    /// <summary>
    /// The main tabs, in their order on the tab bar.
    /// </summary>
    public enum MainTabBarType
    {
        LibraryTab,
        PlaylistsTab,
        TrackerTab,
        SearchTab
    }

    /// <summary>
    /// The app's shell: the login page and the main tab bar, with the routes of the pages the app
    /// navigates to, switching tabs and signing out.
    /// </summary>
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        /// <summary>
        /// The main tab bar.
        /// </summary>
        public static TabBar MainTabBarCtrl { get; private set; }

        public AppShell()
        {
            InitializeComponent();
            MainTabBarCtrl = MainTabBar;
            RegisterRoutes();
        }

        /// <summary>
        /// The routes of the pages the app navigates to by name.
        /// </summary>
        void RegisterRoutes()
        {
            #region Library routes
            #endregion

            #region Playlists and search routes
            #endregion

            #region Tracker and profile routes
            #endregion

            #region CD testing routes
            #endregion

            #region Player routes
            #endregion
        }

        /// <summary>
        /// Shows the given main tab.
        /// </summary>
        public void switchMainTabTo(MainTabBarType tab)
        {
            string[] events = { Constants.kSwithToLibrary, Constants.kSwithToPlaylists, Constants.kSwithToTracker, Constants.kSwithToSearch };
            Analytics.TrackEvent(events[(int)tab]);
            CurrentItem = MainTabBar;
            MainTabBar.CurrentItem = MainTabBar.Items[(int)tab];
        }

        /// <summary>
        /// Signs the member out: ends the session on the server, tells the app's caches, forgets the
        /// tokens and shows the login page.
        /// </summary>
        public async Task LogOut()
        {
            try
            {
                await App.ServiceProvider.GetService<IMobileApi>().LogOut();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorLogout);
            }
            MessagingCenter.Send(CurrentPage as ContentPage ?? new ContentPage(), Constants.kLogOut);
            SecureStorage.Remove("isLogged");
            SecureStorage.Remove(Constants.kToken);
            SecureStorage.Remove(Constants.kRefreshToken);
            await GoToAsync("//login");
        }
    }
}
