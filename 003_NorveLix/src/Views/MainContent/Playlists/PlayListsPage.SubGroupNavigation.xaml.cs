/*
 * Pushes drill-down pages from the playlists screen onto the Shell navigation stack, each linked
 * back through ParentPage. Playlist sub-groups are sorted newest first and bound to the new page,
 * then playlistGroupType is broadcast via MessagingCenter after the push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiSDK.Playlists;
using ApiSDK.Playlists.Models;
using NorveLix.Resources;
using Syncfusion.DataSource.Extensions;
using NorveLix.Utils;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Playlists
{
    public partial class PlayListsPage : ContentPage
    {
        public async void navigateToSubGroupPlaylistPage(PlaylistSubGroupItem playListSubGroupItem, SubGroupType subGroupType)
        {

            var page = new SubGroupPlaylistsPage();
            Utility.setInstance(page);
            
            page.ParentPage = this;
            // NEW sorts by last update and any other type by creation date, both descending, so
            // dates 1st, 5th, 3rd become 5th, 3rd, 1st.
            if (subGroupType == SubGroupType.NEW)
            {
                var playlist = playListSubGroupItem.Playlists.OrderByDescending(i => i.lastUpdatedDate).ToList();
                // Writes the sorted list back onto the passed item, so the caller's object keeps
                // this order too.
                playListSubGroupItem.Playlists = playlist;
            }
            else
            {
                var playlist = playListSubGroupItem.Playlists.OrderByDescending(i => i.createdDate).ToList();
                playListSubGroupItem.Playlists = playlist;
            }
            page.BindingContext = playListSubGroupItem;
            page.SubGroupType = subGroupType;
            await Shell.Current.Navigation.PushAsync(page);

            MessagingCenter.Send<PlayListsPage, PlaylistGroupType>(this, "Playlist Group Type Changed", playlistGroupType);
        }

        public async void ReloadWithCollectionGroupItems(List<MobileCollectionPlaylistGroup> collectionsList)
        {
            var page = new SubGroupCollectionsPage(collectionsList);
            page.ParentPage = this;
            await Shell.Current.Navigation.PushAsync(page);
        }
    }
}
