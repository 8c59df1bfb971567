/*
 * Builds a page that lists playlist sub-groups from a list of collection groups and passes taps on
 * a group or a playlist to the parent playlists page for navigation. The constructor turns each
 * group into a sub-group item on the view model, binds the page to that model, then wires the mini
 * player messages. The subscriptions show or hide the mini player control, and the page sends a
 * message saying it wants the mini player shown. ParentPage must be assigned before any tap,
 * because both tap handlers call it directly.
 */
using ApiSDK.Playlists.Models;
using NorveLix.Models;
using NorveLix.ViewModels;
using NorveLix.ViewModels.Playlists;
using NorveLix.Views.MainContent.Views.Playlists;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Playlists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubGroupCollectionsPage : ContentPage
    {
        public CollectionsViewModel collectionsViewModel = new CollectionsViewModel();

        public SubGroupCollectionsPage(List<MobileCollectionPlaylistGroup> mobileCollections)
        {
            // Must run first so the mini player control exists before the subscriptions touch it.
            InitializeComponent();
            AddGroupItemsToView(mobileCollections);
            BindingContext = collectionsViewModel;
            setUpSubscribers();
            setUpPublishers();
        }

        void AddGroupItemsToView(List<MobileCollectionPlaylistGroup> mobileCollections)
        {
            List<PlaylistSubGroupItem> playlistSubGroupItems = new List<PlaylistSubGroupItem>();
            foreach (MobileCollectionPlaylistGroup group in mobileCollections)
            {
                PlaylistSubGroupItem playlistSubGroupItem = new PlaylistSubGroupItem();
                playlistSubGroupItem.SubGroupName = group.PlayListGroupName;
                playlistSubGroupItem.Playlists = group.PlayLists;
                // A group with null PlayLists leaves CountInformation unset, while a group with 3
                // playlists gets "3 Playlists".
                if (group.PlayLists != null)
                {
                    playlistSubGroupItem.CountInformation = String.Format("{0} Playlists", group.PlayLists.Count);
                }
                playlistSubGroupItems.Add(playlistSubGroupItem);
            }
            // The whole collection is replaced at once, so bindings see one new collection rather
            // than items added one by one.
            collectionsViewModel.SubGroupItems = playlistSubGroupItems.ToObservableCollection();
        }   

        public PlayListsPage ParentPage { get; set; }

        void setUpPublishers()
        {
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }
        void setUpSubscribers()
        {
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                miniplayerpl.IsVisible = true;
            });
            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                miniplayerpl.IsVisible = false;
            });
        }



        void PlaylistTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // ItemData is cast with as, so an item that is not a PlayList reaches navigation as
            // null.
            PlayList playlist = e.ItemData as PlayList;
            ParentPage.navigateToPlaylistLecturesPage(playlist, false);
        }

        void SubGroupTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            PlaylistSubGroupItem playlistSubGroup = e.ItemData as PlaylistSubGroupItem;
            ParentPage.navigateToSubGroupPlaylistPage(playlistSubGroup, SubGroupType.Collections);
        }
    }
}
