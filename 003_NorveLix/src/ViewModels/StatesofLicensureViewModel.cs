/*
 * Backs a screen for editing a user's states of licensure. It loads the list from the mobile API,
 * lets blank rows be added, and sends only new or edited rows back. Loading starts from the
 * constructor on a background task and replaces StateOfLicensureList when a response arrives. The
 * Apply command can run only while IsSaveBtnEnabled is true, which EnableSaveBtn sets, and it
 * rejects a list that repeats a state id before calling the API. After a successful save,
 * isApiRefreshNeeded is set, and both back-navigation paths pass it as a query parameter when
 * IsTrackerEditPage is true.
 */
using ApiSDK;
using ApiSDK.Tracker;
using NorveLix.Resources;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.ViewModels
{
    public class StatesofLicensureViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so it is resolved once from App.ServiceProvider and shared by every instance.
        /// </summary>
        private static IMobileApi _mobileApi = (App.ServiceProvider).GetService<IMobileApi>();
        private ObservableCollection<StateOfLicensureForProfile> stateOfLicensureList;
        private StateOfLicensure selectedStateName;
        private bool isSaveBtnEnabled;
        /// <summary>
        /// Set only after a successful save and passed to the previous page as IsRefreshNeeded.
        /// </summary>
        private bool isApiRefreshNeeded;
        public ObservableCollection<StateOfLicensureForProfile> StateOfLicensureList
        {
            get { return stateOfLicensureList; }
            set
            {
                stateOfLicensureList = value;
                OnPropertyChanged("StateOfLicensureList");
            }
        }

        public StateOfLicensure SelectedStateName
        {
            get { return selectedStateName; }
            set
            {
                selectedStateName = value;
                OnPropertyChanged("SelectedStateName");
            }
        }

        public Command ApplyBtnClickedCommand { get; protected set; }
        public ICommand GoBackCommand { get; protected set; }
        public ICommand AddNewStateCommand { get; protected set; }

        public bool IsSaveBtnEnabled
        {
            get
            {
                return isSaveBtnEnabled;
            }
            set
            {
                isSaveBtnEnabled = value;
                // Makes the Apply command re-read its (arg) => IsSaveBtnEnabled predicate so the
                // button's enabled state follows this flag; the command must already exist, which
                // the constructor ensures.
                this.ApplyBtnClickedCommand.ChangeCanExecute();
                OnPropertyChanged("IsSaveBtnEnabled");
            }
        }
        public bool IsApiRefreshNeeded
        {
            get { return isApiRefreshNeeded; }
            set
            {
                isApiRefreshNeeded = value;
                OnPropertyChanged("IsApiRefreshNeeded");
            }
        }

        public bool IsTrackerEditPage { get; set; }
        /// <summary>
        /// In seconds: passed to ShortAlert and multiplied by 1000 for the iOS wait, giving 2000
        /// ms.
        /// </summary>
        private int shortAlertDelay = 2;
        public StatesofLicensureViewModel()
        {
            GoBackCommand = new Command(async (parameter) =>
            {
                if (IsTrackerEditPage)
                {
                    // ".." pops one page, and the query string carries the refresh flag back to
                    // it.
                    await Shell.Current.GoToAsync($"..?IsRefreshNeeded={isApiRefreshNeeded}");
                }
                else
                {
                    await Shell.Current.GoToAsync("..");
                }
            });

            AddNewStateCommand = new Command(async (parameter) =>
            {
                // An empty list is also replaced, and the setter raises the change so the view
                // rebinds.
                if (StateOfLicensureList is null || StateOfLicensureList.Count == 0)
                {
                    StateOfLicensureList = new ObservableCollection<StateOfLicensureForProfile>();
                }
                // IsNew marks the blank row so Apply's filter sends it even if it is never edited.
                StateOfLicensureList.Add(new StateOfLicensureForProfile { StateLicenceId = string.Empty, ReportingDueDate = DateTime.Now, StateName = string.Empty, StateAbrv = string.Empty, RequireStateLicenceId = true, IsNew = true });
            });

            ApplyBtnClickedCommand = new Command(async (parameter) =>
            {
                var stateCollection = this.StateOfLicensureList;
                // Only rows flagged IsEdited or IsNew go to the API; unchanged rows are still
                // included in the duplicate check below.
                var filteredList = stateCollection?.Where(x => x.IsEdited || x.IsNew).ToList();
                if (stateCollection != null && stateCollection.Count() > 0)
                {
                    // Groups the whole list by StateId; for example, ids 5, 5, 7 give [5], so the
                    // alert shows and nothing is saved.
                    var duplicates = stateCollection.GroupBy(x => x.StateId).Where(g => g.Count() > 1).Select(x => x.Key).ToList();
                    if (duplicates != null && duplicates.Count() > 0)
                    {
                        await Utility.ShortAlert(AppResource.StateAlreadyExist);
                        return;
                    }
                }
                if (filteredList != null && filteredList.Count() > 0)
                {
                    var response = await _mobileApi.AddEditStateLicensures(filteredList);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        isApiRefreshNeeded = true;
                        await Utility.ShortAlert(AppResource.SystemSavedSuccessfully, shortAlertDelay);
                        // On iOS, navigation waits for the alert's duration so the message stays
                        // visible.
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            await Task.Delay(shortAlertDelay * 1000);
                        }
                        Analytics.TrackEvent("Profile_Save_PersonalProfile", null);
                        await Shell.Current.GoToAsync(IsTrackerEditPage ? $"..?IsRefreshNeeded={isApiRefreshNeeded}" : "..");
                    }
                    else
                    {
                        await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    }
                }
                else
                {
                    await Utility.ShortAlert(AppResource.NoRecordsToSave);
                }
            }, (arg) => IsSaveBtnEnabled);

            // Not awaited, so the constructor returns before the list is loaded.
            Task.Run(async () => FetchUserStateLicensures());
        }

        public void EnableSaveBtn()
        {
            IsSaveBtnEnabled = true;
        }

        public async Task FetchUserStateLicensures()
        {
            // The loading page covers only the API call; a null response leaves the current list
            // unchanged.
            await Utility.ShowLoadingPage();
            var response = await _mobileApi.GetProfileStatesOfLicensures();
            await Utility.HideLoadingPage();
            if (response != null)
            {
                StateOfLicensureList = response.ToObservableCollection<StateOfLicensureForProfile>();
            }
        }
    }
}
