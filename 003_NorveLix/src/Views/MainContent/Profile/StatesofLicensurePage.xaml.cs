/*
 * Shows and edits the user's states of licensure, bound to a StatesofLicensureViewModel, with a
 * slot for the audio mini player that MessagingCenter messages can open. When a card raises a
 * selection event, an unsaved entry is removed from the view model's list and the list is fetched
 * again. A saved entry is deleted through IMobileApi, and on success the page alerts and navigates
 * back. A MoreInformation event only enables saving.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Views.Cells;
using NorveLix.Views.Custom_Views;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ApiSDK;
using NorveLix.Utils;
using NorveLix.ViewModels;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatesofLicensurePage : ContentPage
    {
        public bool IsTrackerEditPage
        {
            get { return (bool)GetValue(IsTrackerEditPageProperty); }
            set { SetValue(IsTrackerEditPageProperty, value); }
        }

        //Service
        static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();

        /// <summary>
        /// Backs IsTrackerEditPage so XAML can set it, with one-way binding.
        /// </summary>
        public static readonly BindableProperty IsTrackerEditPageProperty =
            BindableProperty.Create(nameof(IsTrackerEditPage), typeof(bool), typeof(StatesofLicensurePage), null, BindingMode.OneWay, null, null, null, null, null);
        public StatesofLicensureViewModel ViewModel = new StatesofLicensureViewModel();

        /// <summary>
        /// Seconds the short alert stays up; the iOS wait multiplies it by 1000, so 2 becomes 2000
        /// ms.
        /// </summary>
        private int shortAlertDelay = 2;

        public StatesofLicensurePage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
            // Subscribing before publishing means a ShowMiniPlayer message sent in reply is
            // already handled.
            setUpSubscribers();
            setUpPublishers();
        }

        private void setUpPublishers()
        {
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }

        private void setUpSubscribers()
        {
            // Only messages whose sender is an AudioPlayerPageViewModel reach this handler.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(
                this, "ShowMiniPlayer", (sender, arg) =>
                {
                    showMiniPlayer();
                }, null);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        private void hideMiniPlayer()
        {
            miniplayertrcker.HeightRequest = 0;
        }

        private void showMiniPlayer()
        {
            miniplayertrcker.HeightRequest = 44;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Tells listeners of kDismissDropDowns to close their drop-downs as the page leaves.
            MessagingCenter.Send(this, Constants.kDismissDropDowns);
        }

        private async void StateOfLicensureViewCell_OnSelectCardItem(object sender, MyCardEventArgs e)
        {
            // Result must be a StateOfLicensureForProfile, or the cast throws.
            var stateObj = (StateOfLicensureForProfile)e.Result;

            if (e.Type == CardSelectionType.StatesRemove)
            {
                // New entries exist only in the list, so they are found by StateLicenceId and
                // removed locally with no API call.
                if (stateObj.IsNew)
                {
                    ViewModel.StateOfLicensureList.RemoveAt(ViewModel.StateOfLicensureList.ToList().FindIndex(a => a.StateLicenceId == stateObj.StateLicenceId));

                    //Needed a little timeout
                    await Task.Run(
                        new Func<Task<Task>>(async () => ViewModel.FetchUserStateLicensures()));
                }
                else
                {
                    // Saved entries are deleted on the server by StateId, not StateLicenceId.
                    var req = await _mobileApi.DeleteStateLicensures(stateObj.StateId);

                    if (req.StatusCode == HttpStatusCode.OK)
                    {
                        await Utility.ShortAlert(AppResource.SystemDeletedSuccessfully, shortAlertDelay);
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            // On iOS, navigation waits out the alert's duration.
                            await Task.Delay(shortAlertDelay * 1000);
                        }

                        Analytics.TrackEvent("Profile_States_RemoveState");

                        // ".." pops back to the previous page, animated.
                        await Shell.Current.GoToAsync("..", true);
                    }
                    else
                    {
                        // Any status other than OK shows a generic message and leaves the page
                        // open.
                        await Utility.ShortAlert($"{AppResource.SystemSomethingWrongMessage}");
                    }
                }
            }
            else if (e.Type == CardSelectionType.MoreInformation)
            {
                ViewModel.EnableSaveBtn();
            }
        }
    }
}
