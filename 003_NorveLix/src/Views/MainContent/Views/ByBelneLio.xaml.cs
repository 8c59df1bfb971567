using System;
using System.Collections.Generic;
using NorveLix.Views.Cells;
using NorveLix.Views.MainContent.Playlists;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using ApiSDK.Playlists.Models;

namespace NorveLix.Views.MainContent.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ByBelneLio : ContentView
    {
        /// <summary>
        /// Passed as-is on a Collections tap; set it before then.
        /// </summary>
        public List<MobileCollectionPlaylistGroup> collectionsList { get; set; }
        public PlayListsPage ParentPage { get; set; }

        public ByBelneLio()
        {
            InitializeComponent();
        }

        // When user taps on a subgroup item
        void SubGroupTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            PlaylistSubGroupItem tapped = e.ItemData as PlaylistSubGroupItem;
            // Collections entry is matched by name text; items must be PlaylistSubGroupItem with a
            // non-null SubGroupName.
            if (tapped.SubGroupName.Contains(">Collections<")) // Special case, it should display "collections" cards
            {
                // Reload the current page with a cards called "GroupItems"

                ParentPage.ReloadWithCollectionGroupItems(collectionsList);

                // Prevents also opening a playlist page.
                return;
            }
            ParentPage.navigateToSubGroupPlaylistPage(tapped, SubGroupType.ByBelneLio);
        }
    }
}
