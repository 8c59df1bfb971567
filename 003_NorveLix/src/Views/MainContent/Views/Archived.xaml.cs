/*
 * Content view whose tap handler casts the tapped list item to PlayList and passes it to the
 * parent playlists page for navigation.
 */
using ApiSDK.Playlists.Models;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Archived : ContentView
    {
        /// <summary>
        /// Not assigned here, so it must be set before any item is tapped.
        /// </summary>
        public MainContent.Playlists.PlayListsPage ParentPage { get; set; }

        public Archived()
        {
            InitializeComponent();
        }

        void PlaylistTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // If the item is not a PlayList, this is null and null is passed on.
            PlayList playlist = e.ItemData as PlayList;
            ParentPage.navigateToPlaylistLecturesPage(playlist, false);            
        }
    }
}
