/*
 * Loads the user's saved practice scopes from the mobile API, keeps only those flagged as areas of
 * interest, and exposes them as a list for the view. It also sets two values that switch the view
 * between that list and an empty-state header. OnViewAppear starts GetInterests, which wraps the
 * fetch in the shared loading page and then sets IsEmptyLabel and HeaderHeight from whatever
 * InterestsInfo holds afterwards. A separate helper fetches the profile and returns a blank
 * Profile when the call fails.
 */
using ApiSDK;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Services.API_Services;
using NorveLix.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorveLix.ViewModels.Search
{
    #region RecommendedForYouViewModel
    public class RecommendedForYouViewModel : BaseViewModel
    {
        #region INITIALIZATION && FIELD DECLARATIONS

        /// <summary>
        /// Backing field of InterestResult; after GetInterests it holds the last interest added to
        /// the list.
        /// </summary>
        public MyInterests interest;
        ObservableCollection<MyInterests> interestsInfo;
        public UserPreferencesDto PreferenceItems;
        double headerHeight;
        bool isEmptyLabel = false;

        #endregion

        #region BINDING PROPERTIES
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
        
        public double HeaderHeight
        {
            get => headerHeight;
            set
            {
                headerHeight = value;
                OnPropertyChanged("HeaderHeight");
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

        #region CONTRUCTOR




        public RecommendedForYouViewModel()
        {
            GoBackCommand = new Command(async parameter => {
                await Shell.Current.GoToAsync("..", true);

            });
        }
        #endregion

        /// <summary>
        /// Returns true once the loading page is hidden, because fetch errors are caught and logged
        /// rather than thrown, so callers cannot tell success from failure by the result.
        /// </summary>
        public async Task<bool> GetInterests()
        {
            await Utility.ShowLoadingPage();

            try
            {
                PreferenceItems = await _mobileApi.GetPreferences(AppManager.Instance.AppName);
                // InterestsInfo is replaced only when the API returns at least one scope; with
                // null preferences or no scopes the previous collection is kept and decides the
                // empty state below.
                if (PreferenceItems != null && PreferenceItems.PracticeScopes.Count > 0)
                {
                    List<Scope> temp = PreferenceItems.PracticeScopes;
                    ObservableCollection<MyInterests> InterestsList = new ObservableCollection<MyInterests>();
                    foreach (Scope AreasofInterest in temp)
                    {
                        // Only flagged scopes become items, so every item's IsSelected is true;
                        // for example five scopes with two flagged give a two-item list.
                        if (AreasofInterest.IsAreaOfInterest == true)
                        {
                            InterestResult = new MyInterests
                            {
                                Name = AreasofInterest.Name,
                                IsSelected = AreasofInterest.IsAreaOfInterest
                            };

                            InterestsList.Add(InterestResult);
                        }
                    }
                    InterestsInfo = InterestsList;
                }
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while saving Recommendation.");
            }

            // Runs after the try, so the loading page is hidden even after a failed fetch. A list
            // with items hides the empty label and collapses the header to 0, while an empty or
            // null list shows the label with a 44-unit header.
            if (InterestsInfo != null && InterestsInfo.Count > 0)
            {
                IsEmptyLabel = false;
                HeaderHeight = 0;
            }
            else
            {
                IsEmptyLabel = true;
                HeaderHeight = 44;
            }
            await Utility.HideLoadingPage();
            return true;
        }

        #region LIFE CYCLE

        public async void OnViewAppear()
        {
            // The boolean result is discarded, and because the method is async void the view does
            // not wait for loading to finish.
            bool HasPrefenceInLocalStorage = await GetInterests();
        }


        public void OnViewDisappear()
        {
        }
        #endregion



        public async Task<Profile> GetProfileDetails()
        {
            // Starts as an empty Profile so a failed call returns that blank object instead of
            // throwing; on success it is replaced by whatever GetProfile returns.
            Profile userProfile = new Profile();
            try
            {
                userProfile = await _mobileApi.GetProfile();
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while getting Profile detils.");
            }
            return userProfile;
        }


    }
    #endregion
}
