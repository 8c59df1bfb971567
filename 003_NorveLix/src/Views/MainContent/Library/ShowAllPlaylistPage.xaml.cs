/*
 * Lets the user pick one of their playlists in a combo box and add the lecture IDs passed to the
 * constructor to it. The constructor starts loading playlists through a view model shared by all
 * instances of the page, with a loading page shown meanwhile. Choosing an entry stores its
 * playlist ID, and Save sends that ID with the lecture IDs, then navigates back one level on
 * success. Revert navigates back without saving.
 */
using ApiSDK.Playlists.Models;
using ApiSDK.Playlists.Requests;
using NorveLix.ViewModels;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowAllPlaylistPage : ContentPage
    {
        /// <summary>
        /// Static, so every instance of this page shares one view model and whatever playlist data
        /// it last loaded.
        /// </summary>
        static LibraryViewModel LibraryViewModel = new LibraryViewModel();
        public int selectedplaylistID { get; set; }
        public PlaylistGroup Playlist { get; private set; }
        public List<int> SelectedLectures { get; private set; }
        PlaylistGroup AllPlaylist = new PlaylistGroup();
        public List<PlayList> PlayListName = new List<PlayList>();
        public ShowAllPlaylistPage(List<int> value)
        {
            InitializeComponent();
            GetPlayListData();
            SelectedLectures = value;
        }

        /// <summary>
        /// Async void, so the constructor does not wait for it and the page can appear before
        /// playlists arrive; only the success flag of the callback is used.
        /// </summary>
        private async void GetPlayListData()
        {
            await Utils.Utility.ShowLoadingPage();
            await LibraryViewModel.GetPlayListData((result, success) =>
            {
                LoadPlaylistData(success);
            });
            await Utils.Utility.HideLoadingPage();
        }
        private void LoadPlaylistData(bool isSuccess)
        {
            // On failure nothing is bound, and the combo box stays empty.
            if (isSuccess)
            {
                AllPlaylist = LibraryViewModel.playlistGroup;
                PlayListName = AllPlaylist.myPlayListGroup.ToList();
                cmb_AddToPlaylist.BindingContext = AllPlaylist.myPlayListGroup;
                cmb_AddToPlaylist.DataSource = PlayListName;
                cmb_AddToPlaylist.DisplayMemberPath = "playListName";
            }
        }

        private async void btn_Save_Clicked(object sender, EventArgs e)
        {

            // -1 means no entry is chosen, and selectedplaylistID is set only by the selection
            // handler.
            if (cmb_AddToPlaylist.SelectedIndex == -1)
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Please select playlist.", "OK");

            }
            else
            {
                List<int> obj = this.SelectedLectures;
                AddLecturesRequest model = new AddLecturesRequest(selectedplaylistID, obj);
                var result = await LibraryViewModel.SavePlayListData(model);
                if (result.Success == true)
                { await Application.Current.MainPage.DisplayAlert("Alert", result.Message, "OK"); await Shell.Current.GoToAsync(".."); }
                else
                    await Application.Current.MainPage.DisplayAlert("Alert", result.Message, "OK");
            }

        }
        public async void cmb_AddToPlaylist_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            PlayList myplaylistdetails = (PlayList)e.Value;
            selectedplaylistID = myplaylistdetails.playListID;
            this.IsBusy = false;
        }

        private async void btn_Revert_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("..");
        }
    }
}
