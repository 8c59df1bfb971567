/*
 * Shows playlist subgroups in a list, and a tap on one hands that subgroup to the parent page's
 * navigation, tagged with the Continnum subgroup type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using ApiSDK.Playlists.Models;
using NorveLix.Views.MainContent.Playlists;

namespace NorveLix.Views.MainContent.Views
{
    public partial class ByContinuum : ContentView
    {
        /// <summary>
        /// Must be set by the owning page before any tap, because the tap handler calls through it.
        /// </summary>
        public PlayListsPage ParentPage { get; set; }

        public ByContinuum()
        {
            InitializeComponent();
        }


        private void SubGroupTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Non-subgroup items become null here and are still passed on.
            var subGroup = e.ItemData as PlaylistSubGroupItem;
             
            ParentPage.navigateToSubGroupPlaylistPage(subGroup, SubGroupType.Continnum);
        }
    }
}
