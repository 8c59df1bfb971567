/*
 * Runs a filter page in a Xamarin.Forms Shell app: it receives the current filter list and a
 * FilterTypes descriptor as URL-encoded JSON query values, builds the rows shown on the page, and
 * edits the selected filter set as switches are toggled. ApplyQueryAttributes must run first,
 * because every command and the row builder read FilterTypes, and it fills both AllSearchFIlters
 * (the snapshot on arrival) and SearchFIlters (the working set). SwitchCommand adds and removes
 * entries in the working set, while entries for multi-select rows come back through
 * ApplyQueryAttributes when a detail page returns. ApplyBtnClickedCommand compares the working set
 * with the snapshot, stores or clears the lock entry in Preferences, navigates back, raises Closed
 * with the working set and sends one analytics event per selected entry.
 * ResetFiltersClickedCommand and GoBackCommand also navigate back, the first raising Closed with
 * an empty set and the second raising nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Windows.Input;
using ApiSDK;
using ApiSDK.MyLibrary;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views.MainContent.Library;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    public class FilterPageViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// wrap the exiting filters
        /// </summary>
        public ObservableCollection<SearchFilter> AllSearchFIlters = new ObservableCollection<SearchFilter>();

        /// <summary>
        /// All four commands are created in the constructor; each one reads FilterTypes, which is
        /// null until ApplyQueryAttributes has run.
        /// </summary>
        public ICommand ApplyBtnClickedCommand { get; protected set; }
        public ICommand ResetFiltersClickedCommand { get; protected set; }
        public ICommand GoBackCommand { get; protected set; }
        public ICommand SwitchCommand { get; protected set; }
        /// <summary>
        /// LibraryModelType selects the Preferences key suffix, the analytics event names and the
        /// set of rows. TransitionModelType selects how incoming filters are merged, and
        /// SearchFields names the filter type a detail page has just replaced.
        /// </summary>
        public FilterTypes FilterTypes { get; set; }

        /// <summary>
        /// Wrap Only new filters selected by User
        /// </summary>
        public ObservableCollection<SearchFilter> SearchFIlters = new ObservableCollection<SearchFilter>();

        /// <summary>
        /// list of filters
        /// </summary>
        private ObservableCollection<FIlterModel> model;

        public ObservableCollection<FIlterModel> Model
        {
            get { return model; }
            set
            {
                model = value;
                // Raising the change lets the page rebind to the new row list; the row flags are
                // set before the assignment, so the page sees them on that rebind.
                OnPropertyChanged(nameof(Model));
            }
        }

        // Analytic Events
        public FilterPageViewModel()
        {
            // Button Events
            ApplyBtnClickedCommand = new Command(async parameter =>
            {
                // Apply does nothing but show an alert when the working set matches the snapshot
                // taken on arrival.
                if (isAppleButtonEnable())
                {
                    // When a FilterLock entry is selected, the whole working set is stored, not
                    // just the lock. Without one, any stored set is removed. The key ends with the
                    // view type name, for example "_Catalog", so each library view keeps its own
                    // locked filters.
                    if (SearchFIlters.Where(e => e.FilterType == SearchFields.FilterLock).FirstOrDefault() == null)
                    {
                        Preferences.Remove($"{Constants.kSharedFilterLockObject}_{FilterTypes.LibraryModelType}");
                    }
                    else
                    {
                        Preferences.Set($"{Constants.kSharedFilterLockObject}_{FilterTypes.LibraryModelType}", JsonConvert.SerializeObject(SearchFIlters));
                    }
                    // Navigation back is awaited before Closed is raised, so listeners receive the
                    // filters after the page has been popped.
                    await Shell.Current.GoToAsync("..?keyword=null");
                    Closed?.Invoke(this, new ModalClosedEventArgs(SearchFIlters));

                    // One event is sent for each entry, not for each filter type; two Specialty
                    // entries in Added view send "Library_Added_Filter_Speciality" twice.
                    for (var i = 0; i < SearchFIlters.Count; i++)
                    {
                        // The filter type enum name is matched by substring in the order of the
                        // branches below, and only the first branch that matches sends an event.
                        var SelectedFilter = SearchFIlters[i].FilterType.ToString();
                        if (SelectedFilter.Contains("Specialty"))
                        {
                            // A LibraryViewType value not listed in a switch sends no event for
                            // that entry.
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_Speciality");
                                    break;
                                case LibraryViewType.Catalog:
                                    // Catalog and MyLibrary events use the "Search_" prefix; the
                                    // other view types use "Library_".
                                    Analytics.TrackEvent("Search_Catalog_Filter_Speciality");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_Speciality");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_Speciality");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_Speciality");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_Speciality");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_Speciality");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("Topic"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_Topics");
                                    break;

                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_Topics");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_Topics");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_Topics");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_Topics");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_Topics");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_Topics");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("Status"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_Status");
                                    break;

                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_Status");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_Status");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_Status");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_Status");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_Status");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_Status");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("Institution"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_Institution");
                                    break;
                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_Institution");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_Institution");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_Institution");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_Institution");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_Institution");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_Institution");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("Speaker"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_Speakers");
                                    break;
                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_Speakers");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_Speakers");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_Speakers");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_Speakers");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_Speakers");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_Speakers");
                                    break;
                            }
                        }

                        // Qualifies
                        else if (SelectedFilter.Contains("Qualifies"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_Qualifies");
                                    break;
                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_Qualifies");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_Qualifies");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_Qualifies");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_Qualifies");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_Qualifies");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_Qualifies");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("ShowZeroCredits"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_ShowZeroCredits");
                                    break;
                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_ShowZeroCredits");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_ShowZeroCredits");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_ShowZeroCredits");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_ShowZeroCredits");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_ShowZeroCredits");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_ShowZeroCredits");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("PublicationDate"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_PublicationDate");
                                    break;
                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_PublicationDate");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_PublicationDate");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_PublicationDate");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_PublicationDate");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_PublicationDate");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_PublicationDate");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("FilterLock"))
                        {
                            switch (FilterTypes.LibraryModelType)
                            {
                                // All Library
                                case LibraryViewType.All:
                                    Analytics.TrackEvent("Library_All_Filter_FilterLock");
                                    break;
                                case LibraryViewType.Catalog:
                                    Analytics.TrackEvent("Search_Catalog_Filter_FilterLock");
                                    break;
                                case LibraryViewType.MyLibrary:
                                    Analytics.TrackEvent("Search_MyLibrary_Filter_FilterLock");
                                    break;
                                case LibraryViewType.Added:
                                    Analytics.TrackEvent("Library_Added_Filter_FilterLock");
                                    break;
                                case LibraryViewType.Archived:
                                    Analytics.TrackEvent("Library_Archived_Filter_FilterLock");
                                    break;
                                case LibraryViewType.Downloaded:
                                    Analytics.TrackEvent("Library_Downloaded_Filter_FilterLock");
                                    break;
                                case LibraryViewType.LastPlayed:
                                    Analytics.TrackEvent("Library_LastPlayed_Filter_FilterLock");
                                    break;
                            }
                        }
                        else if (SelectedFilter.Contains("ContentType"))
                        {
                            // ContentType sends the same event whatever the view type;
                            // SwitchCommand only adds that entry when its row is switched on, and
                            // ModelObject shows the row only in Catalog.
                            Analytics.TrackEvent("Search_Catalog_Filter_IsFreeContent");
                        }
                    }
                }
                else
                {
                    // Reached when isAppleButtonEnable returns false, for example when the page is
                    // opened and Apply is tapped with no toggles.
                    await Utility.ShortAlert("No Changes to Apply");
                }
            });

            ResetFiltersClickedCommand = new Command(async parameter =>
            {
                // Builds the same key as the apply path, since interpolating the enum already uses
                // its ToString. Only the stored lock for the current view type is cleared.
                Preferences.Remove($"{Constants.kSharedFilterLockObject}_{FilterTypes.LibraryModelType.ToString()}");
                await Shell.Current.GoToAsync("..?keyword=null");
                // Listeners receive a fresh empty collection; AllSearchFIlters and SearchFIlters
                // on this instance are left as they were.
                Closed?.Invoke(this, new ModalClosedEventArgs(new ObservableCollection<SearchFilter>()));
            });

            SwitchCommand = new Command(async parameter =>
            {
                try
                {
                    // The bound parameter is expected to be the FIlterModel of the toggled row.
                    // Anything else leaves this null, and the first member access below throws
                    // into the catch.
                    var filterTempModel = parameter as FIlterModel;
                    // While a lock entry is selected, every switch other than the lock row is
                    // refused. The row is sent through MessagingCenter so its cell can set the
                    // switch back, the user is alerted, and the working set stays unchanged.
                    if (SearchFIlters.Where(e => e.FilterType == SearchFields.FilterLock).FirstOrDefault() != null)
                    {
                        if (filterTempModel.type != SearchFields.FilterLock)
                        {
                            MessagingCenter.Send(this, Constants.kFIlterCellSwitchOnOffIdentifier, filterTempModel);
                            await Utility.ShortAlert(AppResource.LibraryFilterLockedMessage);
                            return;
                        }
                    }

                    // Every entry of the toggled row's type is dropped first and re-added below
                    // only if the row is now on, so switching a row off leaves no entry for it.
                    SearchFIlters = new ObservableCollection<SearchFilter>(SearchFIlters.Where(p => p.FilterType != filterTempModel.type));

                    // The value depends on the view type. Switching ShowZeroCredits on in Catalog
                    // adds Value "1", and in every other view it adds Value "true".
                    if (filterTempModel.type == SearchFields.ShowZeroCredits)
                    {
                        if (filterTempModel.isHideCourcesEnabled)
                        {
                            if (FilterTypes.LibraryModelType == LibraryViewType.Catalog)
                            {
                                SearchFIlters.Add(new SearchFilter { FilterType = SearchFields.ShowZeroCredits, Value = "1" });
                            }
                            else
                            {
                                SearchFIlters.Add(new SearchFilter { FilterType = SearchFields.ShowZeroCredits, Value = "true" });
                            }
                        }
                    }
                    else if (filterTempModel.type == SearchFields.FilterLock)
                    {
                        // Adding this entry is what turns the lock check above on for all later
                        // toggles, and it makes Apply store the working set in Preferences.
                        if (filterTempModel.isLockEnable)
                        {
                            SearchFIlters.Add(new SearchFilter { FilterType = SearchFields.FilterLock, Value = "true" });
                        }
                    }
                    else if (filterTempModel.type == SearchFields.ContentType)
                    {
                        // Only the switched-on state is recorded, as Value "1".
                        if (filterTempModel.isFreeContent)
                        {
                            SearchFIlters.Add(new SearchFilter { FilterType = SearchFields.ContentType, Value = "1" });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors here are shown to the user as a generic message and also logged to
                    // analytics; the working set may already have been replaced by the removal
                    // step when the error occurs.
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    UtilityExtension.AnalyticsLogError(ex, "Error while Switch Command in Filter.");
                }
            });


            GoBackCommand = new Command(async parameter =>
            {
                // Leaves without raising Closed or touching Preferences, so switch changes made on
                // this page never reach any listener.
                await Shell.Current.GoToAsync("..?keyword=null");
            });
        }

        /// <summary>
        /// Returns true when the two lists differ. Both are sorted by FilterType and then ItemId so
        /// that the order of selection does not matter, and SequenceEqual then compares pairs with
        /// SearchFilter's default equality. A difference in count, such as one extra Topic entry,
        /// always makes the result true. In the Normal transition both lists hold the same
        /// instances, so an untouched page compares equal.
        /// </summary>
        public bool isAppleButtonEnable()
        {
            return !AllSearchFIlters
                .OrderBy(fElement => fElement.FilterType)
                .ThenBy(n => n.ItemId)
                .SequenceEqual(SearchFIlters
                    .OrderBy(sElement => sElement.FilterType)
                    .ThenBy(n => n.ItemId));
        }

        /// <summary>
        /// Shell passes the page's query values here. Both "DetailItemModel" and "FilterTypes" must
        /// be present, and each is URL-decoded and then parsed as JSON. FilterTypes is set before
        /// ModelObject because the row set depends on LibraryModelType.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                var DetailItemModel = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query["FilterTypes"]));
                ModelObject();


                // Normal is the initial arrival: each incoming entry is added to both the snapshot
                // and the working set, and a null list adds nothing.
                if (FilterTypes.TransitionModelType == TransitionModelType.Normal)
                {
                    if (DetailItemModel != null)
                        foreach (SearchFilter element in DetailItemModel)
                        {
                            AllSearchFIlters.Add(element);
                            SearchFIlters.Add(element);
                        }
                }
                else if (FilterTypes.TransitionModelType == TransitionModelType.FilterDetail)
                {
                    if (DetailItemModel != null && DetailItemModel.Count > 0)
                    {
                        // The count check only skips rebuilding an empty collection; filtering an
                        // empty set would give the same result.
                        if (SearchFIlters.Count > 0)
                        {
                            SearchFIlters = new ObservableCollection<SearchFilter>(SearchFIlters.Where(p => p.FilterType != FilterTypes.SearchFields));
                        }
                        foreach (SearchFilter element in DetailItemModel)
                        {
                            SearchFIlters.Add(element);
                        }
                    }
                    else
                    {
                        if (SearchFIlters.Count > 0)
                            SearchFIlters = new ObservableCollection<SearchFilter>(SearchFIlters.Where(p => p.FilterType != FilterTypes.SearchFields));
                    }
                }

                // Rows are rebuilt from the fresh list made by ModelObject, so flags from an
                // earlier call do not carry over.
                var tempModel = new ObservableCollection<FIlterModel>();

                foreach (var FModel in Model)
                {
                    // A row counts as edited when the working set holds at least one entry of its
                    // type; with two Topic entries the Topic row still just becomes edited.
                    ObservableCollection<SearchFilter> Value =
                        new ObservableCollection<SearchFilter>(SearchFIlters.Where(p => p.FilterType == FModel.type));
                    if (Value.Count > 0)
                    {
                        // All four flags are set together whatever the row's type, so a switch row
                        // is shown on exactly when an entry of its type exists.
                        FModel.isEdited = true;
                        FModel.isHideCourcesEnabled = true;
                        FModel.isLockEnable = true;
                        FModel.isFreeContent = true;
                    }
                    else
                    {
                        FModel.isEdited = false;
                        FModel.isHideCourcesEnabled = false;
                        FModel.isLockEnable = false;
                        FModel.isFreeContent = false;
                    }
                    tempModel.Add(FModel);
                }

                // Assigning through the property raises the change that makes the page show the
                // updated flags.
                Model = tempModel;
            }
            catch (Exception ex)
            {
                // Failures here are only logged. Depending on where the error happens,
                // FilterTypes, the two filter lists and Model may be partly updated.
                UtilityExtension.AnalyticsLogError(ex, "Error while applying Filter Attributes.");
            }
        }

        /// <summary>
        /// Empty hook; the page gets nothing done here when it appears.
        /// </summary>
        public void OnAppearing()
        {
        }

        /// <summary>
        /// Empty hook; nothing is saved or cleared when the page disappears.
        /// </summary>
        public void OnDisappearing()
        {
        }

        /// <summary>
        /// Raised by Apply with the working set and by Reset with an empty collection, but not by
        /// GoBackCommand.
        /// </summary>
        public  event EventHandler<ModalClosedEventArgs> Closed;

        /// <summary>
        /// Starts from ten rows and always keeps nine. Catalog drops Status and keeps ContentType,
        /// while every other view keeps Status and drops ContentType. Multi-select rows get their
        /// entries from detail pages through the FilterDetail transition, and Select rows are
        /// toggled through SwitchCommand.
        /// </summary>
        void ModelObject()
        {
            ObservableCollection<FIlterModel> Values = new ObservableCollection<FIlterModel>()
            {
               new FIlterModel(){type = SearchFields.Specialty,name = "Specialty",cellType = FilterCellType.MultiSelect},
               new FIlterModel(){type = SearchFields.Status,name = "Status",cellType = FilterCellType.MultiSelect},
               new FIlterModel(){type = SearchFields.Topic,name = "Topic",cellType = FilterCellType.MultiSelect},
               new FIlterModel(){type = SearchFields.Qualifies,name = "Qualifies For",cellType = FilterCellType.MultiSelect},
               new FIlterModel(){type = SearchFields.Speaker,name = "Speaker",cellType = FilterCellType.MultiSelect},
               new FIlterModel(){type = SearchFields.Institution,name = "Institution",cellType = FilterCellType.MultiSelect},
               new FIlterModel(){type = SearchFields.PublicationDate,name = "Publication Date Range",cellType = FilterCellType.MultiSelect},
               new FIlterModel(){type = SearchFields.ShowZeroCredits,name = "Show Expired/Zero Credits",cellType = FilterCellType.Select},
               new FIlterModel(){type = SearchFields.ContentType,name = "Show Only Free Courses",cellType = FilterCellType.Select},
               new FIlterModel(){type = SearchFields.FilterLock,name = "Lock Filters",cellType = FilterCellType.Select}
            };

            if (FilterTypes.LibraryModelType == LibraryViewType.Catalog)
            {
                // Status is found by its display name rather than its SearchFields value, so
                // changing the row text to anything but "Status" would stop it being removed.
                var removeStatus = Values.FirstOrDefault(t => t.name.Equals("Status"));
                Values.Remove(removeStatus);
                Model = Values;
            }
            else
            {
                // Every view other than Catalog shows no ContentType row, so no entry of that type
                // can be added through SwitchCommand there.
                Model = new ObservableCollection<FIlterModel>(Values.Where(p => p.type != SearchFields.ContentType));
            }
        }
    }
}
