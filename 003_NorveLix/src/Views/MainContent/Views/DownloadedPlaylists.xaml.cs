/*
 * Shows downloaded playlists and, when a row is tapped, passes that playlist to the parent page to
 * open its lectures.
 */
using NorveLix.Services;
using NorveLix.Views.Cells;
using NorveLix.Views.MainContent.Playlists;
using ApiSDK.Playlists.Models;
using NorveLix.ViewModels;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadedPlaylists : ContentView
    {
        public DownloadedPlaylists()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be set before any tap, because PlaylistTapped uses it without a null check.
        /// </summary>
        public PlayListsPage ParentPage { get; set; }

        void PlaylistTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Gives null when the tapped row's data is not a PlayList, and that null is still
            // passed on.
            var selectedPlaylist = e.ItemData as PlayList;

            ParentPage.navigateToPlaylistLecturesPage(selectedPlaylist, true);
        }
    }
}
