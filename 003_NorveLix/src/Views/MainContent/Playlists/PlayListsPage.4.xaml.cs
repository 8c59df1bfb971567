/*
 * Code-behind for a playlists page built on two Syncfusion tab views: a main playlists tab view
 * whose six headers are styled here, and a downloaded-playlists tab view. The constructor links
 * every embedded content view back to this page, subscribes to a mini-player update message and
 * applies the first header styles. When a playlist tab is selected, IndexChanged swaps the dynamic
 * header styles so that one header is active. It then either takes the no-internet path or asks
 * that tab's content view to refresh itself. The downloaded tab view only restyles its headers on
 * selection, and the hardware back button is consumed.
 */
namespace NorveLix.Views.MainContent.Playlists
{
    using NorveLix.Authorization;
    using NorveLix.Utility;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Syncfusion.XForms.TabView;
    using Xamarin.Forms;
    using NorveLix.Views.MainContent.Views;
    using NorveLix.Views.Resource;
    using NorveLix.Views.Custom_Views;
    using System.Diagnostics;
    using NorveLix.Views.MainContent.SlideMenu_Master;
    using SelectionChangedEventArgs = Syncfusion.XForms.TabView.SelectionChangedEventArgs;

    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PlayListsPage : ContentPage
    {
        public PlayListsPage()
        {
            // InitializeComponent has to run first, because the named XAML elements used below are
            // not created until it loads the page.
            InitializeComponent();

            // The chained assignment gives each of these eight content views the same reference to
            // this page.
            byBelneLioContent.PlayListPage =
            byMelririxConent.PlayListPage =
            byContinuumContent.PlayListPage =
            archivedContent.PlayListPage =
            myPlaylistsContent.PlayListPage =
            downloadedTabContent.PlayListPage =
            offlinedownloadedTabContent.PlayListPage =
            byRENRORIAConent.PlayListPage = this;

            // The mini player also gets a reference to this page, like the content views above.
            miniplayerpl.PlayListPage = this;
            CommonStyle.IsRootPage = true;
            // This page is the subscriber, and the callback runs each time an App instance sends
            // "Update_MiniMediaPlayer". It sets IsPlayListMainPage before calling
            // UpdateMediaPlayerState, so the flag is already true while that call runs.
            MessagingCenter.Subscribe<App>(this, "Update_MiniMediaPlayer", (sender) =>
            {
                Debug.WriteLine("_______");
                NorveLix.App.IsPlayListMainPage = true;
                UpdateMediaPlayerState();
            });
            // The main tab view is styled first and the downloaded tab view second; the two calls
            // touch separate controls.
            SetTabviewStyle();
            SetOnlineAndOfflineTabviewStyle();

            // Records this page as the static current page of ExtendedNavigationPage.
            ExtendedNavigationPage.CurrentPage = this;
        }

        /// <summary>
        /// Applies the initial look of the downloaded-playlists tab view. Both of its headers start
        /// with DownloadedTabHeaderItemStyle, and DownloadedPlaylistsTabView_SelectionChanged later
        /// replaces that with the active and non-active keys.
        /// </summary>
        private void SetOnlineAndOfflineTabviewStyle()
        {
            downloadedplaylistsTabView.HeaderBackgroundColor = ColorResource.GetColor("PageBackgroundColor");
            downloadedplaylistsTabView.HeaderPosition = TabHeaderPosition.Top;
            downloadedplaylistsTabView.BackgroundColor = ColorResource.GetColor("PageBackgroundColor");
            // The header height comes from StyleUtility.GetPixel(45). The same value is applied
            // again in both selection handlers.
            downloadedplaylistsTabView.TabHeaderHeight = StyleUtility.GetPixel(45);

            // SetDynamicResource binds the header to the resource key rather than to a fixed
            // style, so replacing the resource entry restyles the header automatically.
            downloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "DownloadedTabHeaderItemStyle");
            offlinedownloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "DownloadedTabHeaderItemStyle");
        }

        #region Reset tab view to  UI for higher fontsize
        /// <summary>
        /// Method for reset tab view to  UI for higher fontsize
        /// </summary>

        private void ResetTabViewToUI()
        {
            // Reapplies the same style key that SetOnlineAndOfflineTabviewStyle gives both
            // downloaded headers.
            downloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "DownloadedTabHeaderItemStyle");
            offlinedownloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "DownloadedTabHeaderItemStyle");
        }
        #endregion
        #region protected methods

        /// <summary>
        ///SetTabviewStyle UI 
        /// </summary>
        private void SetTabviewStyle()
        {
            // Header colour, position and height here match what IndexChanged reapplies on every
            // selection.
            playlistsTabView.HeaderBackgroundColor = ColorResource.GetColor("PageBackgroundColor");
            playlistsTabView.HeaderPosition = TabHeaderPosition.Top;
            playlistsTabView.BackgroundColor = ColorResource.GetColor("PageBackgroundColor");
            playlistsTabView.TabHeaderHeight = StyleUtility.GetPixel(45);

            byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
            byContinuumTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
            byRENRORIATab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
            byMelririxTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
            archivedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
            // myPlaylistsTab starts active, which matches case 0 in IndexChanged, the first tab's
            // styling.
            myPlaylistsTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
        }

        #region tab item selection changed
        /// <summary>
        /// tab item selection changed
        /// </summary>
        private async void PlaylistsTabView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The event handler is async void, so it only forwards the selected index and awaits
            // the restyle and refresh.
            await IndexChanged(e.Index);
        }
        #endregion
        #region index changed

        /// <summary>
        /// index changed
        /// </summary>
        /// <param name="index"></param>
        private async Task IndexChanged(int index)
        {
            // The header height is reset on every selection, including indices with no matching
            // case.
            playlistsTabView.TabHeaderHeight = StyleUtility.GetPixel(45);
            // The index maps to tabs as 0 myPlaylists, 1 byBelneLio, 2 byContinuum, 3 byMelririx,
            // 4 byRENRORIA and 5 archived. For example, index 3 makes byMelririxTab active and the
            // other five non-active. Any other index changes only the header height.
            switch (index)
            {
                case 0:
                    myPlaylistsTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byContinuumTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byMelririxTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    archivedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byRENRORIATab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    break;
                case 1:
                    myPlaylistsTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    byContinuumTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byMelririxTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    archivedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byRENRORIATab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    // Only this case catches exceptions, and it writes the message to debug
                    // output. Exceptions from cases 2 to 5 pass out of the returned Task.
                    try
                    {
                        byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                        // When server data cannot be fetched, HandleTabNoInternetAlert receives
                        // the tab index minus one (1 becomes 0, through 5 becoming 4) and the
                        // content refresh is skipped.
                        if (!NorveLix.App.IsDataFetchableFromServer)
                        {
                            await this.HandleTabNoInternetAlert(0);

                        }
                        else if (byBelneLioContent is ByBelneLio byBelneLio)
                        {
                            await byBelneLio.BelneLioUpdatedFromAnnouncementMenu();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                    }
                    break;
                case 2:
                    myPlaylistsTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byContinuumTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    byMelririxTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    archivedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byRENRORIATab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    // Same offline check as case 1: index 2 passes 1 to HandleTabNoInternetAlert.
                    if (!NorveLix.App.IsDataFetchableFromServer)
                    {
                        await this.HandleTabNoInternetAlert(1);
                    }
                    else if (byContinuumContent is ByContinuum byContinuum)
                    {
                        await byContinuum.ContinuumUpdatedFromAnnouncementMenu();
                    }
                    break;
                case 3:
                    myPlaylistsTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byContinuumTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byMelririxTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    archivedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byRENRORIATab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    // Index 3 passes 2 to HandleTabNoInternetAlert when offline, otherwise
                    // byMelririxConent is refreshed if it is a ByMelririx.
                    if (!NorveLix.App.IsDataFetchableFromServer)
                    {
                        await this.HandleTabNoInternetAlert(2);
                    }
                    else if (byMelririxConent is ByMelririx byMelririx)
                    {
                        await byMelririx.MelririxUpdatedFromAnnouncementMenu();
                    }
                    break;
                case 4:
                    myPlaylistsTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byContinuumTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byMelririxTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    archivedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byRENRORIATab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    // Index 4 passes 3 when offline, otherwise byRENRORIAConent is refreshed if it
                    // is a RENRORIA.
                    if (!NorveLix.App.IsDataFetchableFromServer)
                    {
                        await this.HandleTabNoInternetAlert(3);
                    }
                    else if (byRENRORIAConent is RENRORIA byRENRORIA)
                    {
                        await byRENRORIA.RENRORIAUpdatedFromAnnouncementMenu();
                    }
                    break;
                case 5:
                    myPlaylistsTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byBelneLioTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byContinuumTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    byMelririxTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    archivedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    byRENRORIATab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    // Index 5 passes 4 when offline, otherwise archivedContent is refreshed if it
                    // is an Archived.
                    if (!NorveLix.App.IsDataFetchableFromServer)
                    {
                        await this.HandleTabNoInternetAlert(4);
                    }
                    else if (archivedContent is Archived archived)
                    {
                        await archived.ArchivedUpdatedFromAnnouncementMenu();
                    }
                    break;
            }
        }
        #endregion
        #region method event handler for news letter
        /// <summary>
        /// method event handler for news letter 
        /// </summary>
        private async void OnNewsLetter(object sender, EventArgs e)
        {
            // The first entry of CommonStyle.RootList must be a PageUtility, because the "as" cast
            // yields null otherwise and the await would throw. Scrolling back to the content view
            // finishes before the navigation below starts.
            await (CommonStyle.RootList.ElementAt(0) as PageUtility).HandleScrollToContentView();
            // The page's grandparent must be an ExtendedNavigationPage for the same reason.
            // Passing false pushes the newsletter page without animation.
            await (Parent.Parent as ExtendedNavigationPage).PushAsync(new NewsLetterPage(), false);
            // The Shell flyout is closed only after the push has completed.
            Shell.Current.FlyoutIsPresented = false;
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Hnadle back button
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // navigate away from this page.
            return true;
        }
        #endregion

        /// <summary>
        /// Each selection first reapplies the header colour, position and height of the downloaded
        /// tab view, then sets the header style keys.
        /// </summary>
        private void DownloadedPlaylistsTabView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            downloadedplaylistsTabView.HeaderBackgroundColor = ColorResource.GetColor("PageBackgroundColor");
            downloadedplaylistsTabView.HeaderPosition = TabHeaderPosition.Top;
            downloadedplaylistsTabView.TabHeaderHeight = NorveLix.Utility.StyleUtility.GetPixel(45);
            switch (e.Index)
            {
                // Index 0 makes downloadedTab active and index 1 makes offlinedownloadedTab
                // active.
                case 0:
                    downloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    offlinedownloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    break;
                case 1:
                    downloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    offlinedownloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderActive");
                    break;
                // For index 2, both downloaded headers get TabHeaderNonActive. Any other index
                // leaves the header styles as they were.
                case 2:
                    downloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    offlinedownloadedTab.HeaderTemplate.SetDynamicResource(ControlTemplate.StyleProperty, "TabHeaderNonActive");
                    break;
            }
        }
        #endregion
    }
}
