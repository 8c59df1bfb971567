/*
 * Forwards taps on playlist subgroup items to the owning playlists page, which opens that
 * subgroup's playlist page tagged with the Melririx subgroup type.
 */
using System;
using NorveLix.Views.Cells;
using NorveLix.Views.MainContent.Playlists;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using ApiSDK.Playlists.Models;

namespace NorveLix.Views.MainContent.Views
{
    public partial class ByMelririx : ContentView
    {
        /// <summary>
        /// Must be assigned before any item is tapped, because the tap handler calls into it
        /// directly.
        /// </summary>
        public PlayListsPage ParentPage { get; set; }

        public ByMelririx()
        {
            InitializeComponent();
        }

        // When user taps on a subgroup item
        void SubGroupTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            PlaylistSubGroupItem tapped = e.ItemData as PlaylistSubGroupItem;
            ParentPage.navigateToSubGroupPlaylistPage(tapped, SubGroupType.Melririx);
        }
    }
}
