/*
 * Builds the page's view tree in code: a pull-to-refresh wrapper around a four-row grid holding a
 * header, a divider, two tab views stacked in row 2, and a mini player that starts at zero height.
 * Both tab views and every tab of the first start hidden.
 */
using System;
using NorveLix.Converters;
using NorveLix.Utils;
using Syncfusion.XForms.TabView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Syncfusion.SfPullToRefresh.XForms;
using NorveLix.Views.MainContent.Views;
using NorveLix.Views.Custom_Views;

namespace NorveLix.Views.MainContent.Playlists
{
    public partial class PlayListsPage : ContentPage
    {
        private SfPullToRefresh pullToRefresh;
        private Grid LayoutView;
        private HeaderView HeaderView;
        /// <summary>
        /// Both share grid row 2; the second holds only one visible Downloaded tab.
        /// </summary>
        internal SfTabView playlistsTabView, downloadedplaylistsTabView;
        private SfTabItem myPlaylistsTab, byRENRORIATab, byBelneLioTab, byMelririxTab, byContinuumTab, downloadedTab, archivedTab, offlinedownloadedTab;
        private MyPlayLists myPlaylistsContent;
        private RENRORIA byRENRORIAConent;
        private ByBelneLio byBelneLioContent;
        private ByMelririx byMelririxConent;
        private ByContinuum byContinuumContent;
        private DownloadedPlaylists downloadedTabContent, offlinedownloadedTabContent;
        private Archived archivedContent;
        private MiniAudioPlayer miniplayerpl;

        /// <summary>
        /// Resources are filled first because the opacity bindings read "opacityConverter" from
        /// them. The downloaded contents get no connectivity binding.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("opacityConverter", new OpacityConverter());
            Resources.Add("opacityColorConverter", new OpacityColorConverter());
            this.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.SetValue(NavigationPage.HasNavigationBarProperty, false);
            this.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            pullToRefresh = new SfPullToRefresh();
            pullToRefresh.SetValue(SfPullToRefresh.IsRefreshingProperty, false);
            pullToRefresh.SetValue(SfPullToRefresh.PullingThresholdProperty, 100.0);
            pullToRefresh.SetValue(SfPullToRefresh.RefreshContentHeightProperty, 30.0);
            pullToRefresh.SetValue(SfPullToRefresh.RefreshContentThresholdProperty, 30.0);
            pullToRefresh.SetValue(SfPullToRefresh.RefreshContentWidthProperty, 30.0);
            pullToRefresh.Refreshing += PullToRefresh_Refreshing;
            pullToRefresh.SetAppThemeColor(SfPullToRefresh.ProgressStrokeColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            LayoutView = new Grid();
            LayoutView.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            LayoutView.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollection { new RowDefinition { Height = 90 },
                new RowDefinition { Height = 1 }, new RowDefinition { Height = new GridLength(9, GridUnitType.Star) },
                new RowDefinition { Height = GridLength.Auto } });
            LayoutView.SetValue(Grid.RowSpacingProperty, 0.0);
            LayoutView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            HeaderView = new HeaderView();
            HeaderView.SetValue(Grid.RowProperty, 0);
            HeaderView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            HeaderView.SetValue(View.MarginProperty, new Thickness(0));
            HeaderView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            HeaderView.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            LayoutView.Children.Add(HeaderView);
            BoxView border = new BoxView();
            border.SetValue(Grid.RowProperty, 1);
            border.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#D4DDE5"), Color.FromHex("#757575"));
            border.SetValue(View.MarginProperty, new Thickness(0));
            LayoutView.Children.Add(border);
            playlistsTabView = new SfTabView();
            playlistsTabView.SetValue(SfTabView.VisibleHeaderCountProperty, 3);
            playlistsTabView.SetValue(IsVisibleProperty, false);
            playlistsTabView.SetValue(Grid.RowProperty, 2);
            SelectionIndicatorSettings selectionIndicator = new SelectionIndicatorSettings();
            selectionIndicator.SetAppThemeColor(SelectionIndicatorSettings.ColorProperty, Color.FromHex("#6CCA2A"), Color.FromHex("#A4CD58"));
            selectionIndicator.SetValue(SelectionIndicatorSettings.PositionProperty, SelectionIndicatorPosition.Bottom);
            selectionIndicator.SetValue(SelectionIndicatorSettings.StrokeThicknessProperty, 5.0);
            playlistsTabView.SetValue(SfTabView.SelectionIndicatorSettingsProperty, selectionIndicator);
            myPlaylistsTab = new SfTabItem();
            myPlaylistsTab.SetValue(SfTabItem.TitleProperty, "My Playlists");
            myPlaylistsTab.SetValue(SfTabItem.IsVisibleProperty, false);
            myPlaylistsTab.SetValue(SfTabItem.TitleFontAttributesProperty, FontAttributes.Bold);
            myPlaylistsTab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            myPlaylistsTab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            myPlaylistsTab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            myPlaylistsTab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            playlistsTabView.Items.Add(myPlaylistsTab);
            myPlaylistsContent = new MyPlayLists();
            myPlaylistsContent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            myPlaylistsContent.SetBinding(VisualElement.OpacityProperty, new Binding
            {
                Source = InternetConnectivity.Instance,
                Path = "IsConnected",
                Converter = (IValueConverter)Resources["opacityConverter"],
            });
            myPlaylistsTab.SetValue(SfTabItem.ContentProperty, myPlaylistsContent);
            byRENRORIATab = new SfTabItem();
            byRENRORIATab.SetValue(SfTabItem.TitleProperty, "By RENRORIA");
            byRENRORIATab.SetValue(SfTabItem.IsVisibleProperty, false);
            byRENRORIATab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            byRENRORIATab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            byRENRORIATab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            byRENRORIATab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            playlistsTabView.Items.Add(byRENRORIATab);
            byRENRORIAConent = new RENRORIA();
            byRENRORIAConent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            byRENRORIAConent.SetBinding(VisualElement.OpacityProperty, new Binding
            {
                Source = InternetConnectivity.Instance,
                Path = "IsConnected",
                Converter = (IValueConverter)Resources["opacityConverter"],
            });
            byRENRORIATab.SetValue(SfTabItem.ContentProperty, byRENRORIAConent);
            byBelneLioTab = new SfTabItem();
            byBelneLioTab.SetValue(SfTabItem.TitleProperty, "By BelneLio");
            byBelneLioTab.SetValue(SfTabItem.IsVisibleProperty, false);
            byBelneLioTab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            byBelneLioTab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            byBelneLioTab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            byBelneLioTab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            playlistsTabView.Items.Add(byBelneLioTab);
            byBelneLioContent = new ByBelneLio();
            byBelneLioContent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            byBelneLioContent.SetBinding(VisualElement.OpacityProperty, new Binding
            {
                Source = InternetConnectivity.Instance,
                Path = "IsConnected",
                Converter = (IValueConverter)Resources["opacityConverter"],
            });
            byBelneLioTab.SetValue(SfTabItem.ContentProperty, byBelneLioContent);
            byMelririxTab = new SfTabItem();
            byMelririxTab.SetValue(SfTabItem.TitleProperty, "By Melririx");
            byMelririxTab.SetValue(SfTabItem.IsVisibleProperty, false);
            byMelririxTab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            byMelririxTab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            byMelririxTab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            byMelririxTab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            playlistsTabView.Items.Add(byMelririxTab);
            byMelririxConent = new ByMelririx();
            byMelririxConent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            byMelririxConent.SetBinding(VisualElement.OpacityProperty, new Binding
            {
                Source = InternetConnectivity.Instance,
                Path = "IsConnected",
                Converter = (IValueConverter)Resources["opacityConverter"],
            });
            byMelririxTab.SetValue(SfTabItem.ContentProperty, byMelririxConent);
            byContinuumTab = new SfTabItem();
            byContinuumTab.SetValue(SfTabItem.TitleProperty, "By Continuum");
            byContinuumTab.SetValue(SfTabItem.IsVisibleProperty, false);
            byContinuumTab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            byContinuumTab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            byContinuumTab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            byContinuumTab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            playlistsTabView.Items.Add(byContinuumTab);
            byContinuumContent = new ByContinuum();
            byContinuumContent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            byContinuumContent.SetBinding(VisualElement.OpacityProperty, new Binding
            {
                Source = InternetConnectivity.Instance,
                Path = "IsConnected",
                Converter = (IValueConverter)Resources["opacityConverter"],
            });
            byContinuumTab.SetValue(SfTabItem.ContentProperty, byContinuumContent);

            downloadedTab = new SfTabItem();
            downloadedTab.SetValue(SfTabItem.TitleProperty, "Downloaded");
            downloadedTab.SetValue(SfTabItem.IsVisibleProperty, false);
            downloadedTab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            downloadedTab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            downloadedTab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            downloadedTab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            playlistsTabView.Items.Add(downloadedTab);
            downloadedTabContent = new DownloadedPlaylists();
            downloadedTabContent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            downloadedTab.SetValue(SfTabItem.ContentProperty, downloadedTabContent);
            archivedTab = new SfTabItem();
            archivedTab.SetValue(SfTabItem.TitleProperty, "Archived");
            archivedTab.SetValue(SfTabItem.IsVisibleProperty, false);
            archivedTab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            archivedTab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            archivedTab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            archivedTab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            playlistsTabView.Items.Add(archivedTab);
            archivedContent = new Archived();
            archivedContent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            archivedContent.SetBinding(VisualElement.OpacityProperty, new Binding
            {
                Source = InternetConnectivity.Instance,
                Path = "IsConnected",
                Converter = (IValueConverter)Resources["opacityConverter"],
            });
            archivedTab.SetValue(SfTabItem.ContentProperty, archivedContent);
            LayoutView.Children.Add(playlistsTabView);
            downloadedplaylistsTabView = new SfTabView();
            downloadedplaylistsTabView.SetValue(SfTabView.VisibleHeaderCountProperty, 1);
            downloadedplaylistsTabView.SetValue(IsVisibleProperty, false);
            downloadedplaylistsTabView.SetValue(Grid.RowProperty, 2);
            SelectionIndicatorSettings os = new SelectionIndicatorSettings();
            os.SetAppThemeColor(SelectionIndicatorSettings.ColorProperty, Color.FromHex("#6CCA2A"), Color.FromHex("#A4CD58"));
            os.SetValue(SelectionIndicatorSettings.PositionProperty, SelectionIndicatorPosition.Bottom);
            os.SetValue(SelectionIndicatorSettings.StrokeThicknessProperty, 5.0);
            downloadedplaylistsTabView.SetValue(SfTabView.SelectionIndicatorSettingsProperty, os);

            offlinedownloadedTab = new SfTabItem();
            offlinedownloadedTab.SetValue(SfTabItem.TitleProperty, "Downloaded");
            offlinedownloadedTab.SetValue(SfTabItem.IsVisibleProperty, true);
            offlinedownloadedTab.SetAppThemeColor(SfTabItem.TitleFontColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            offlinedownloadedTab.SetAppThemeColor(SfTabItem.SelectionColorProperty, Color.FromHex("#0E92D7"), Color.FromHex("#A7D1EA"));
            offlinedownloadedTab.SetValue(SfTabItem.TitleFontFamilyProperty, "AvenirMedium");
            offlinedownloadedTab.SetValue(SfTabItem.TitleFontSizeProperty, 14.0);
            downloadedplaylistsTabView.Items.Add(offlinedownloadedTab);
            offlinedownloadedTabContent = new DownloadedPlaylists();
            offlinedownloadedTabContent.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            offlinedownloadedTab.SetValue(SfTabItem.ContentProperty, offlinedownloadedTabContent);
            LayoutView.Children.Add(downloadedplaylistsTabView);
            miniplayerpl = new MiniAudioPlayer();
            miniplayerpl.SetValue(Grid.RowProperty, 3);
            miniplayerpl.SetValue(HeightRequestProperty, 0.0);
            miniplayerpl.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            miniplayerpl.SetValue(View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
            LayoutView.Children.Add(miniplayerpl);
            pullToRefresh.SetValue(SfPullToRefresh.PullableContentProperty, LayoutView);
            Content = pullToRefresh;
        }
    }
}
