using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using ApiSDK.Tracker;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Tracker
{
    /// <summary>
    /// Page model of the external ("other") credits of one state: loads them, adds new sources,
    /// saves the new and edited ones and goes back telling the tracker whether to reload.
    /// </summary>
    public class TrackerAddOtherCreditsViewModel : BaseViewModel, IQueryAttributable
    {
        private ObservableCollection<ExternalCredit> _externalCreditsDataSource = new ObservableCollection<ExternalCredit>();
        private bool _isSaveBtnEnabled;
        private bool _isApiRefreshNeeded;
        private int _nextNewId = -1;
        private bool _loaded;

        /// <summary>
        /// The state whose credits are shown.
        /// </summary>
        public int StateId { get; set; }

        /// <summary>
        /// The credits shown.
        /// </summary>
        public ObservableCollection<ExternalCredit> ExternalCreditsDataSource
        {
            get => _externalCreditsDataSource;
            set { _externalCreditsDataSource = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether Save is enabled.
        /// </summary>
        public bool IsSaveBtnEnabled
        {
            get => _isSaveBtnEnabled;
            set
            {
                _isSaveBtnEnabled = value;
                ApplyBtnClickedCommand?.ChangeCanExecute();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Whether the server's credits changed, so the tracker must reload.
        /// </summary>
        public bool IsApiRefreshNeeded
        {
            get => _isApiRefreshNeeded;
            set { _isApiRefreshNeeded = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Goes back, telling the tracker whether to reload.
        /// </summary>
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// Saves the new and edited credits.
        /// </summary>
        public Command ApplyBtnClickedCommand { get; }

        /// <summary>
        /// Adds an empty credit to fill in.
        /// </summary>
        public ICommand AddNewSourceCommand { get; }

        /// <summary>
        /// Builds the commands.
        /// </summary>
        public TrackerAddOtherCreditsViewModel()
        {
            GoBackCommand = new Command(async () => await Shell.Current.GoToAsync($"..?IsRefreshNeeded={IsApiRefreshNeeded}"));
            ApplyBtnClickedCommand = new Command(async () => await Save(), () => IsSaveBtnEnabled);
            AddNewSourceCommand = new Command(() =>
            {
                // New credits get distinct negative ids so one can be removed before it is saved.
                ExternalCreditsDataSource.Add(new ExternalCredit { Id = _nextNewId--, StateId = StateId, Source = string.Empty, IsNew = true });
                EnableSaveBtn();
            });
        }

        /// <summary>
        /// Reads the state ("stateId") whose credits the page shows.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                if (query != null && query.TryGetValue("stateId", out string stateId) && int.TryParse(stateId, out int id))
                {
                    StateId = id;
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorApplyingQueryAttributesOtherCreditsTracker);
            }
        }

        /// <summary>
        /// Loads the state's credits from the server.
        /// </summary>
        public async Task LoadData(int stateId)
        {
            try
            {
                await Utility.ShowLoadingPage();
                var credits = await _mobileApi.GetTrackerExternalCredits(stateId);
                ExternalCreditsDataSource = new ObservableCollection<ExternalCredit>(credits ?? new List<ExternalCredit>());
            }
            finally
            {
                await Utility.HideLoadingPage();
            }
        }

        /// <summary>
        /// Enables Save after an edit.
        /// </summary>
        public void EnableSaveBtn()
        {
            IsSaveBtnEnabled = true;
        }

        /// <summary>
        /// Called when the page appears: loads the state's credits the first time.
        /// </summary>
        public async void ViewAppearing()
        {
            if (!_loaded && StateId != 0)
            {
                _loaded = true;
                try
                {
                    await LoadData(StateId);
                }
                catch (Exception ex)
                {
                    ex.AnalyticsLogError(Constants.kErrorApplyingQueryAttributesOtherCreditsTracker);
                }
            }
        }

        /// <summary>
        /// Called when the page disappears: closes the loading overlay it may have left.
        /// </summary>
        public async void ViewDisappearing()
        {
            await Utility.HideLoadingPage();
        }

        private async Task Save()
        {
            try
            {
                var changed = ExternalCreditsDataSource.Where(c => c.IsNew || c.IsEdited).ToList();
                if (changed.Count == 0)
                {
                    await Utility.ShortAlert(AppResource.NoRecordsToSave);
                    return;
                }
                foreach (var credit in changed.Where(c => c.IsNew))
                {
                    credit.Id = 0;
                }
                var response = await _mobileApi.SaveTrackerExternalCredits(changed);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    IsApiRefreshNeeded = true;
                    IsSaveBtnEnabled = false;
                    await Utility.ShortAlert(AppResource.SystemSavedSuccessfully);
                    await Shell.Current.GoToAsync($"..?IsRefreshNeeded={IsApiRefreshNeeded}");
                }
                else
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorApplyBtnTracker);
            }
        }
    }
}
