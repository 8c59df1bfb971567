/*
 * Xamarin.Forms code-behind for a tracker page where the user adds and removes external credits,
 * bound to a TrackerAddOtherCreditsViewModel. Appearing and disappearing are forwarded to the view
 * model, and MessagingCenter messages grow or collapse a mini-player strip. Card selections either
 * drop an unsaved credit from the local list, or delete a saved one through the API and then
 * reload the view model.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using NorveLix.Controls;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.ViewModels.Tracker;
using NorveLix.Views.Cells;

using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

using ApiSDK;
using ApiSDK.Tracker;
using System.Net;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Tracker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackerAddOtherCreditsPage
    {
        /// <summary>
        /// Static, so one API instance is resolved at type initialization and shared by every
        /// instance of this page.
        /// </summary>
        static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();
        public TrackerAddOtherCreditsViewModel ViewModel =  new TrackerAddOtherCreditsViewModel();

        public TrackerAddOtherCreditsPage()
        {
            InitializeComponent();
            Analytics.TrackEvent("Tracker_Add_OtherCredits");
            BindingContext = ViewModel;
            setUpSubscribers();
            setUpPublishers();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.ViewAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModel.ViewDisappearing();
            base.OnDisappearing();
        }
        private void setUpPublishers()
        {
            // The page sends itself as the ContentPage sender, with true as the argument.
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }
        private void setUpSubscribers()
        {
            // The bool argument is ignored, so any ShowMiniPlayer message from this sender type
            // shows the strip.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                showMiniPlayer();
            });
            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                hideMiniPlayer();
            });
        }
        private void hideMiniPlayer()
        {
            // A height of 0 collapses the strip, and showMiniPlayer restores it to 44.
            miniplayertrcker.HeightRequest = 0;
        }

        private void showMiniPlayer()
        {
            miniplayertrcker.HeightRequest = 44;
        }
        private async void AddOtherCreditsViewCell_OnSelectCardItem(object sender, MyCardEventArgs e)
        {
            // The cast throws InvalidCastException if the card's Result is not an ExternalCredit.
            ExternalCredit TempExternalCredit = (ExternalCredit)e.Result;
            if (e.Type == CardSelectionType.StatesRemove)
            {
                if (TempExternalCredit.IsNew)
                {
                    // New credits exist only locally, so they are removed by Id without an API
                    // call; if no Id matches, FindIndex gives -1 and RemoveAt throws.
                    ViewModel.ExternalCreditsDataSource.RemoveAt(ViewModel.ExternalCreditsDataSource.ToList().FindIndex(a => a.Id == TempExternalCredit.Id));
                }
                else
                {


                    // Saved credits are deleted on the server, and only HTTP 200 counts as
                    // success.
                    if ((await _mobileApi.DeleteExternalCredits(TempExternalCredit.Id)).StatusCode == HttpStatusCode.OK)
                    {
                        if(ViewModel != null)
                        {
                            // The flag is set before LoadData so the reload sees it.
                            ViewModel.IsApiRefreshNeeded = true;
                            await ViewModel.LoadData(ViewModel.StateId);
                        }

                        await Utility.ShortAlert(AppResource.SystemDeletedSuccessfully);

                    }
                    else
                    {
                        await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    }
                }
            }
            else if (e.Type == CardSelectionType.MoreInformation)
            {
                ViewModel.EnableSaveBtn();
            }
        }
        private void SfButton_Clicked(object sender, EventArgs e)
        {
            // ItemsSource is a non-generic IEnumerable, hence Cast; LastOrDefault yields null when
            // the list is empty.
            var lItem = this.listView.ItemsSource.Cast<object>().LastOrDefault();
            this.listView.ScrollTo(lItem, ScrollToPosition.Start, true);
        }
    }

}
