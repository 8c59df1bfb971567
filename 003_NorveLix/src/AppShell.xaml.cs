/*
 * Hosts the login page and the main tab bar, registers the named routes the app navigates to, and
 * switches or renews the main tabs. The constructor publishes the tab bar through the static
 * MainTabBarCtrl, binds a ShellViewModel and registers the routes. switchMainTabTo relies on
 * MainTabBarType's values matching the tab bar's item order. RenewMainTabs replaces the content of
 * each tab whose page was already made, so those pages are built again from their templates.
 */
using System.Linq;
using Microsoft.AppCenter.Analytics;
using NorveLix.Services;
using Xamarin.Forms;

namespace NorveLix
{
    /// <summary>
    /// The main tabs, in their order on the tab bar.
    /// </summary>
    public enum MainTabBarType
    {
        /// <summary>
        /// The values double as indexes: switchMainTabTo casts one to int to pick both its
        /// analytics event and an entry of MainTabBar.Items. LibraryTab (0) must therefore stay the
        /// first item and SearchTab (3) the fourth. Reordering or adding a value without changing
        /// the tab bar and the events array shows the wrong tab or goes out of range.
        /// </summary>
        LibraryTab,
        PlaylistsTab,
        TrackerTab,
        SearchTab
    }

    /// <summary>
    /// The app's shell: the login page and the main tab bar, with the routes of the pages the app
    /// navigates to, and switching tabs.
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
            // MainTabBar is set only by InitializeComponent, so it is copied afterwards. The
            // property is static, so each new AppShell replaces the tab bar that other code
            // reaches through it.
            MainTabBarCtrl = MainTabBar;
            BindingContext = new ViewModels.ShellViewModel();
            RegisterRoutes();
        }

        /// <summary>
        /// The routes of the pages the app navigates to by name.
        /// </summary>
        void RegisterRoutes()
        {
            #region Library routes
            // These routes are literal strings, and several differ from their page's class name:
            // "StatusFilterPageDetail" opens StatusFIlterPageDetail and "TopicsFilterPageDetail"
            // opens TopicFilterPageDetail. Navigation must use the string, not the type name.
            Routing.RegisterRoute("FilterPage", typeof(Views.MainContent.Filter.FilterPage));
            Routing.RegisterRoute("FilterPageDetail", typeof(Views.MainContent.Filter.FilterPageDetail));
            Routing.RegisterRoute("StatusFilterPageDetail", typeof(Views.MainContent.Filter.StatusFIlterPageDetail));
            Routing.RegisterRoute("TopicsFilterPageDetail", typeof(Views.MainContent.Filter.TopicFilterPageDetail));
            Routing.RegisterRoute("QualifiersFilterPageDetail", typeof(Views.MainContent.Filter.QualifiersFilterPageDetail));
            Routing.RegisterRoute("SpeakerFIlterPageDetail", typeof(Views.MainContent.Filter.SpeakerFIlterPageDetail));
            Routing.RegisterRoute("InstitutionsFilterPageDetail", typeof(Views.MainContent.Filter.InstitutionsFilterPageDetail));
            Routing.RegisterRoute("PublicationFIlterPageDetail", typeof(Views.MainContent.Filter.PublicationFIlterPageDetail));
            #endregion

            #region Playlists and search routes
            // Likewise "SearchResultsPage" opens SearchResultPage and "ReadyForTesting" opens
            // ReadyForTestingPage.
            Routing.RegisterRoute("SearchResultsPage", typeof(Views.MainContent.Search.SearchResultPage));
            Routing.RegisterRoute("ReadyForTesting", typeof(Views.MainContent.Search.ReadyForTestingPage));
            #endregion

            #region Tracker and profile routes
            // From here each route is the page's own class name through nameof, so renaming a page
            // class renames its route, and navigation by the old string no longer finds it.
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.AccountDetailsPage), typeof(Views.MainContent.Profile.AccountDetailsPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.ProfilePage), typeof(Views.MainContent.Profile.ProfilePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.InboxPage), typeof(Views.MainContent.Profile.InboxPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.SupportPage), typeof(Views.MainContent.Profile.SupportPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.PreferencesPage), typeof(Views.MainContent.Profile.PreferencesPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.AutoArchivingPage), typeof(Views.MainContent.Profile.AutoArchivingPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.AutoplayPage), typeof(Views.MainContent.Profile.AutoplayPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.PushNotificationsPage), typeof(Views.MainContent.Profile.PushNotificationsPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.TrackerPreferencesPage), typeof(Views.MainContent.Profile.TrackerPreferencesPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.FrequentyAskedQuePage), typeof(Views.MainContent.Profile.FrequentyAskedQuePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.SendFeedbackPage), typeof(Views.MainContent.Profile.SendFeedbackPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.ContactSupportPage), typeof(Views.MainContent.Profile.ContactSupportPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.ContactInfoPage), typeof(Views.MainContent.Profile.ContactInfoPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.WorkProfilePage), typeof(Views.MainContent.Profile.WorkProfilePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.LoginInfoPage), typeof(Views.MainContent.Profile.LoginInfoPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.PurchasesPage), typeof(Views.MainContent.Profile.PurchasesPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.PurchasesInfoPage), typeof(Views.MainContent.Profile.PurchasesInfoPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.CDOptoutPage), typeof(Views.MainContent.Profile.CDOptoutPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.PasswordChangePage), typeof(Views.MainContent.Profile.PasswordChangePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.ChangeEmailPage), typeof(Views.MainContent.Profile.ChangeEmailPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.PasswordRetrievalPage), typeof(Views.MainContent.Profile.PasswordRetrievalPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.ForgotPassWordPage), typeof(Views.MainContent.Profile.ForgotPassWordPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.PersonalProfilePage), typeof(Views.MainContent.Profile.PersonalProfilePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.StatesofLicensurePage), typeof(Views.MainContent.Profile.StatesofLicensurePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Tracker.TrackerAddOtherCreditsPage), typeof(Views.MainContent.Tracker.TrackerAddOtherCreditsPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Tracker.TrackerEditCMECEProfilePage), typeof(Views.MainContent.Tracker.TrackerEditCMECEProfilePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Tracker.TrackerEditMOCProfilePage), typeof(Views.MainContent.Tracker.TrackerEditMOCProfilePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Tracker.TrackerTranscriptPage), typeof(Views.MainContent.Tracker.TrackerTranscriptPage));
            Routing.RegisterRoute(nameof(Views.MainContent.QuickGuide.QuickGuidePage), typeof(Views.MainContent.QuickGuide.QuickGuidePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.MyInterestsPage), typeof(Views.MainContent.Profile.MyInterestsPage));
            #endregion

            #region CD testing routes
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.CDTestingPage), typeof(Views.MainContent.Profile.CDTestingPage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.CDTestingIssuePage), typeof(Views.MainContent.Profile.CDTestingIssuePage));
            Routing.RegisterRoute(nameof(Views.MainContent.Profile.CDTestingVolumePage), typeof(Views.MainContent.Profile.CDTestingVolumePage));
            #endregion

            #region Player routes
            Routing.RegisterRoute(nameof(Views.Player.AudioPlayerPage), typeof(Views.Player.AudioPlayerPage));
            #endregion
        }

        /// <summary>
        /// Puts a new content in each main tab, so the tabs' pages are made anew for the member who signs in next.
        /// </summary>
        public void RenewMainTabs()
        {
            // A tab whose page was never made has nothing to renew (and XF cannot remove its content).
            foreach (var section in MainTabBar.Items.Where(s => ((IShellContentController)s.Items[0]).Page != null))
            {
                // Only a section's first content is renewed, and each section must hold at least
                // one content, since Items[0] is read here and in the filter above. For example,
                // if the library and tracker tabs were opened but the playlists tab never was,
                // library and tracker get fresh contents and playlists keeps its own.
                var content = section.Items[0];
                // The copy carries the route, title and template but no page, so the shell builds
                // a new page from ContentTemplate when the tab is next shown. It is added before
                // the old content is removed, so the section is never left empty in between.
                section.Items.Add(new ShellContent { Route = content.Route, Title = content.Title, ContentTemplate = content.ContentTemplate });
                section.Items.Remove(content);
            }
        }

        /// <summary>
        /// Shows the given main tab.
        /// </summary>
        public void switchMainTabTo(MainTabBarType tab)
        {
            // The array follows MainTabBarType's order. TrackerTab (2), for example, tracks
            // kSwithToTracker and selects MainTabBar.Items[2].
            string[] events = { Constants.kSwithToLibrary, Constants.kSwithToPlaylists, Constants.kSwithToTracker, Constants.kSwithToSearch };
            Analytics.TrackEvent(events[(int)tab]);
            // Making the tab bar the shell's current item first moves away from any other shell
            // item that is showing, such as the login page; the chosen section is selected after
            // that.
            CurrentItem = MainTabBar;
            MainTabBar.CurrentItem = MainTabBar.Items[(int)tab];
        }
    }
}
