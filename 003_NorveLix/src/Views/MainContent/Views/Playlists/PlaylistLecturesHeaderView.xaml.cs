/*
 * Shows a playlist's title in a header; assigning Playlist copies its title into the label, and
 * tapping back broadcasts a refresh message, then pops the current Shell page.
 */
using NorveLix.Fonts;
using System;
using ApiSDK.Playlists.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views.Playlists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaylistLecturesHeaderView : ContentView
    {
        PlayList playlist;
        public PlayList Playlist 
        { 
            get 
            { 
                return playlist;
            } 
            set
            {
                playlist = value;
                // The label updates only on assignment, and value must not be null because its
                // title is read at once.
                PlaylistNameTitleLbl.Text = playlist.PlayListNameTitle;
            }
        }
        public PlaylistLecturesHeaderView()
        {
            InitializeComponent();
        }

        private async void BackTapped(object sender, EventArgs args)
        {
            // Sent before the pop so subscribers can reload the playlist.
            MessagingCenter.Send<PlaylistLecturesHeaderView>(this, Services.Constants.kRefreshPlaylist);
            await Shell.Current.Navigation.PopAsync();
        }

    }
}
