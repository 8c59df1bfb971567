/*
 * Lets the user edit the state-of-licensure entries of a CME/CE tracker profile through a view
 * model that serves as the page's binding context. The constructor logs an analytics event,
 * subscribes to mini-player show and hide messages, and asks for the mini-player to be shown.
 * Removing a card that has never been saved only drops it from the bound list. Removing a saved
 * card first deletes it on the server and then reloads the list. Leaving the page broadcasts a
 * request to close open dropdowns.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorveLix.Fonts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;
using ApiSDK;
using static NorveLix.Utils.Utility;
using NorveLix.Utils;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Views.Cells;
using NorveLix.ViewModels.Tracker;
using NorveLix.ViewModels;
using NorveLix.Resources;

namespace NorveLix.Views.MainContent.Tracker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackerEditCMECEProfilePage : ContentPage
    {
        /// <summary>
        /// Created with the page and used as its BindingContext; the card handler reads and changes
        /// this view model's licensure list and flags.
        /// </summary>
        public TrackerEditCMECEProfilePageViewModel ViewModel = new TrackerEditCMECEProfilePageViewModel();
        /// <summary>
        /// Static, so it is resolved once from the app's service provider and shared by every
        /// instance of this page.
        /// </summary>
        private static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();

        public TrackerEditCMECEProfilePage()
        {
            InitializeComponent();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Tracker_Edit_CME");
            BindingContext = ViewModel;

            setUpSubscribers();
            setUpPublishers();
        }

        private void setUpPublishers()
        {
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }
        private void setUpSubscribers()
        {
            // The bool sent with the message is ignored, so any ShowMiniPlayer message expands the
            // player.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                showMiniPlayer();
            });

            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                hideMiniPlayer();
            });

        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        private void hideMiniPlayer()
        {
            // A height of 0 collapses the mini-player slot, and showMiniPlayer restores it to 44.
            miniplayertrcker.HeightRequest = 0;
        }
        private void showMiniPlayer()
        {
            miniplayertrcker.HeightRequest = 44;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send(this, Constants.kDismissDropDowns);
        }

        private async void StateOfLicensureViewCell_OnSelectCardItem(object sender, MyCardEventArgs e)
        {
            // The cast assumes every card event carries a StateOfLicensureForProfile.
            var stateObj = (StateOfLicensureForProfile)e.Result;
            if (e.Type == CardSelectionType.StatesRemove)
            {
                if (stateObj.IsNew)
                {
                    // An entry flagged IsNew has no server record, so the first entry with the
                    // same StateLicenceId is removed from the local list only.
                    ViewModel.StateOfLicensureList.RemoveAt(ViewModel.StateOfLicensureList.ToList().FindIndex(a => a.StateLicenceId == stateObj.StateLicenceId));
                    await Task.Run(async () => { return ViewModel.FetchUserStateLicensures(); });
                }
                else
                {
                    // A saved entry is deleted on the server by StateId. Any status other than OK
                    // shows the generic error and leaves the list unchanged.
                    var result = await _mobileApi.DeleteStateLicensures(stateObj.StateId);
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        if (ViewModel != null)
                        {
                            ViewModel.IsApiRefreshNeeded = true;
                        }
                        await Utility.ShortAlert(AppResource.SystemDeletedSuccessfully);
                        Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Profile_States_RemoveState");
                        await Task.Run(() => { return ViewModel.FetchUserStateLicensures(); });
                    }
                    else
                    {
                        await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    }
                }
            }
            else if (e.Type == CardSelectionType.MoreInformation)
            {
                // Choosing MoreInformation only enables the save button.
                ViewModel.EnableSaveBtn();
            }
        }

        public async void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            
        }
    }
}
