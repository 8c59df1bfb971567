/*
 * Forwards taps on its Syncfusion list to the owning playlists page, which navigates to the tapped
 * sub-group under the RENRORIA sub-group type.
 */
using System.Runtime.CompilerServices;

using ApiSDK.Playlists.Models;

using NorveLix.Models;
using NorveLix.ViewModels;
using NorveLix.Views.MainContent.Playlists;

using Syncfusion.ListView.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RENRORIA : ContentView {

        public RENRORIA() {
            InitializeComponent();
        }

        public NorveLix.Views.MainContent.Playlists.PlayListsPage ParentPage { get; set; }

        private void SubGroupTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e) {
            // An item of any other type becomes null here and is passed on as null.
            PlaylistSubGroupItem subGroupItem = e.ItemData as PlaylistSubGroupItem;
            // The host must set ParentPage before any tap; otherwise this line throws.
            ParentPage.navigateToSubGroupPlaylistPage(subGroupItem, SubGroupType.RENRORIA);
        }
    }
}
