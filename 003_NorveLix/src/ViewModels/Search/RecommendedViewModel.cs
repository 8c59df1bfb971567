/*
 * Shows every practice scope from the user's preferences as a list whose IsSelected flags start
 * from each scope's IsAreaOfInterest value, and saves the selected names back as areas of
 * interest. The constructor starts loading in the background with Task.Run, so the list fills in
 * after the page is built. The Apply command wraps SaveChanges in the loading page and navigates
 * back only when the completion handler reports a successful save. IsSaveBtnEnabled gates that
 * command, and its setter refreshes the command's CanExecute state so bound buttons update.
 */
using ApiSDK;
using NorveLix.Interfaces;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Services.API_Services;
using NorveLix.Utils;
using Syncfusion.DataSource.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorveLix.ViewModels.Search
{
    #region RecommendedViewModel
    public class RecommendedViewModel : BaseViewModel
    {
        #region INITIALIZATION && FIELD DECLARATIONS
        public MyInterests interest;
        ObservableCollection<MyInterests> interestsInfo;
        bool isSaveBtnEnabled = false;
        public UserPreferencesDto PreferenceItems;
        bool listHasItems = false;
        bool isEmptyLabel = false;


        public RecommendedViewModel()
        {
            GoBackCommand = new Command(async parameter =>
            {
                await Shell.Current.GoToAsync("..", true);
            });

            // Fire-and-forget: GetInterests is async void, so the constructor returns before
            // preferences arrive and the list appears later through property-change notifications.
            Task.Run(() =>
            {
                GetInterests();
            });
            // The CanExecute delegate reads IsSaveBtnEnabled, so the command stays disabled until
            // that property is set to true.
            ApplyBtnClickedCommand = new Command(
            async parameter =>
            {
                await Utility.ShowLoadingPage();
                // The callback hides the loading page whatever the outcome. After a successful
                // save it waits 2000 ms on iOS before going back, while other platforms leave at
                // once. On failure the page stays open.
                SaveChanges(async (error, isSaved) =>
                {
                    await Utility.HideLoadingPage();
                    if (isSaved)
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            await Task.Delay(2000);
                        }

                        await Shell.Current.GoToAsync("..", true);
                    }
                });

            }, arg => IsSaveBtnEnabled);
        }

        #endregion

        #region BINDING PROPERTIES
        public Command ApplyBtnClickedCommand
        {
            get; protected set;
        }

        public ICommand GoBackCommand
        {
            get; protected set;
        }
        

        public ObservableCollection<MyInterests> InterestsInfo
        {
            get => interestsInfo;
            set
            {
                interestsInfo = value;
                OnPropertyChanged("InterestsInfo");
            }
        }

        public bool IsSaveBtnEnabled
        {
            get => isSaveBtnEnabled;
            set
            {
                isSaveBtnEnabled = value;
                // ApplyBtnClickedCommand is dereferenced here, so this setter must not run before
                // the constructor creates the command; the initial false is set through the field,
                // which skips this call.
                ApplyBtnClickedCommand.ChangeCanExecute();
                OnPropertyChanged(nameof(IsSaveBtnEnabled));
            }
        }

        public bool ListHasItems
        {
            get => listHasItems;
            set
            {
                listHasItems = value;
                OnPropertyChanged("ListHasItems");
            }
        }

        public bool IsEmptyLabel
        {
            get => isEmptyLabel;
            set
            {
                isEmptyLabel = value;
                OnPropertyChanged("IsEmptyLabel");
            }
        }

        public MyInterests InterestResult
        {
            get => interest;
            set
            {
                interest = value;
                OnPropertyChanged("InterestResult");
            }
        }
        #endregion
        
        /// <summary>
        /// Logs the error and returns null instead of throwing when the API call fails;
        /// GetInterests treats null as leaving the list unchanged.
        /// </summary>
        public async Task<UserPreferencesDto> GetProfilePreferences()
        {
            try
            {
                return await _mobileApi.GetPreferences(AppManager.Instance.AppName);
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while fetching Profile Preferences.");
                return null;
            }
        }

        #region LOAD INTEREST LIST     
        public async void GetInterests()
        {
            await Utility.ShowLoadingPage();
            PreferenceItems = await GetProfilePreferences();
            // When preferences are null, the list and both flags keep their previous values; only
            // an empty scope list switches the view to the empty state.
            if (PreferenceItems != null)
            {
                if (PreferenceItems.PracticeScopes.Count > 0)
                {
                    List<Scope> temp = PreferenceItems.PracticeScopes;
                    ListHasItems = true;
                    IsEmptyLabel = false;
                    List<MyInterests> InterestsList = new List<MyInterests>();
                    // Every scope is included, and IsSelected starts from IsAreaOfInterest, so
                    // unflagged scopes appear unselected and can be ticked.
                    foreach (Scope AreasofInterest in temp)
                    {
                        InterestResult = new MyInterests
                        {
                            Name = AreasofInterest.Name,
                            IsSelected = AreasofInterest.IsAreaOfInterest
                        };

                        InterestsList.Add(InterestResult);
                    }
                    InterestsInfo = InterestsList.ToObservableCollection();
                }
                else
                {
                    ListHasItems = false;
                    IsEmptyLabel = true;
                }

            }
            await Utility.HideLoadingPage();
        }

        public async void SaveChanges(System.Action<XMError, bool> completionHandler)
        {
            try
            {
                // Sends only the names of items currently selected; for example three items with
                // two ticked send a two-name array. If InterestsInfo is still null, the query
                // throws and the catch reports SomethingWentWrong through the handler.
                var prefInterestsSelected = InterestsInfo
                    .Where(p => p.IsSelected.Equals(true))
                    .Select(s => s.Name)
                    .ToArray()
                    ?? Array.Empty<string>();

                AreaOfInterest areasofInterests = new AreaOfInterest()
                {
                    AreaOfInterests = prefInterestsSelected
                };

                var result = await _mobileApi.SaveAreasofInterest(areasofInterests, AppManager.Instance.AppName);

                // Any non-success status shows the failure alert and calls the handler with no
                // XMError and false, so only exceptions produce an error object.
                if (result.IsSuccessStatusCode)
                {
                    DependencyService.Get<IMessage>().ShortAlert("Areas of Interests saved successfully");
                    completionHandler(null, true);
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortAlert("Failed to save Areas of Interests");
                    completionHandler(null, false);
                }
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while saving Recommendation.");
                var xme = new XMError() { ErrorCode = ErrorCode.SomethingWentWrong, ErrorMsg = e.Message };
                completionHandler(xme, false);
            }
        }
        #endregion
    }
    #endregion
}
