/*
 * A page that lists filter categories and, when a category row is tapped, opens the matching
 * detail page through Xamarin.Forms Shell navigation. The tap handler reads the page's
 * FilterPageViewModel: it picks the filters in SearchFIlters whose FilterType matches the tapped
 * row, serializes them to JSON, URL-escapes them and sends them as the DetailItemModel query
 * parameter, along with the serialized FilterTypes. The first part of the route depends on the
 * library view type. Appearing and disappearing events are passed on to the view model.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using ApiSDK.MyLibrary;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using NorveLix.Views.MainContent.Library;
using System.Collections.ObjectModel;

namespace NorveLix.Views.MainContent.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : ContentPage
    {

        /// <summary>
        /// Created with the page and set as BindingContext in the constructor. Assigning a new
        /// instance to this field later would not change BindingContext, so the bound UI and the
        /// tap handler would then read different objects.
        /// </summary>
        public FilterPageViewModel ViewModel = new FilterPageViewModel();
        public FilterPage()
        {
            // Must run first, because listView is the element named in the XAML and only exists
            // once this call has built the page.
            InitializeComponent();
            this.BindingContext = ViewModel;

            listView.ItemTapped += async (sender, e) =>
            {
                try
                {
                    var index = e.ItemIndex;
                    var viewModel = ((FIlterModel)e.Item);

                    // Catalog or MyLibrary gives "SearchPage/SearchResultsPage" and any other view
                    // type gives "LibraryPage". For MyLibrary and a Specialty row, the route
                    // starts
                    // //SearchPage/SearchResultsPage/FilterPage/FilterPageDetail?DetailItemModel=...
                    string tempModelType = ViewModel.FilterTypes.LibraryModelType == LibraryViewType.Catalog || ViewModel.FilterTypes.LibraryModelType == LibraryViewType.MyLibrary ? "SearchPage/SearchResultsPage" : "LibraryPage";
                    // Only rows with cellType 0 lead anywhere; tapping rows of any other cell type
                    // does nothing.
                    if (viewModel.cellType == 0)
                    {

                        // Any filter of type FilterLock blocks every detail page, whatever row was
                        // tapped, and the user only sees a short alert.
                        var lockedFilter = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(a => a.FilterType == SearchFields.FilterLock)).FirstOrDefault();

                        if (lockedFilter != null)
                        {
                            await Utility.ShortAlert(AppResource.LibraryFilterLockedMessage);
                        }
                        else
                        {
                            // The row's type chooses the detail route through separate checks. A
                            // type that none of these checks covers finishes without navigating
                            // and without any message.
                            if (viewModel.type == SearchFields.Specialty)
                            {
                                // Holds only the filters of the tapped type. If none match, the
                                // page still navigates, and the detail page receives a serialized
                                // empty array.
                                ObservableCollection<SearchFilter> searchCollection = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(o => o.FilterType == SearchFields.Specialty));
                                // The JSON has quotes, braces and possibly & or = characters,
                                // which would break query-string parsing if they were not escaped.
                                // The leading // makes the route absolute instead of relative to
                                // the current page.
                                await Shell.Current.GoToAsync($"//{tempModelType}/FilterPage/FilterPageDetail?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(searchCollection))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(ViewModel.FilterTypes))}");
                            }
                            if (viewModel.type == SearchFields.Status)
                            {
                                ObservableCollection<SearchFilter> searchCollection = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(p => p.FilterType == SearchFields.Status));
                                await Shell.Current.GoToAsync($"//{tempModelType}/FilterPage/StatusFilterPageDetail?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(searchCollection))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(ViewModel.FilterTypes))}");
                            }
                            if (viewModel.type == SearchFields.Topic)
                            {
                                ObservableCollection<SearchFilter> categoryCollection = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(q => q.FilterType == SearchFields.Topic));
                                await Shell.Current.GoToAsync($"//{tempModelType}/FilterPage/TopicsFilterPageDetail?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(categoryCollection))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(ViewModel.FilterTypes))}");
                            }
                            if (viewModel.type == SearchFields.Qualifies)
                            {
                                ObservableCollection<SearchFilter> categoryCollection = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(r => r.FilterType == SearchFields.Qualifies));
                                await Shell.Current.GoToAsync($"//{tempModelType}/FilterPage/QualifiersFilterPageDetail?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(categoryCollection))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(ViewModel.FilterTypes))}");
                            }
                            if (viewModel.type == SearchFields.Speaker)
                            {
                                ObservableCollection<SearchFilter> speakerCollection = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(s => s.FilterType == SearchFields.Speaker));
                                await Shell.Current.GoToAsync($"//{tempModelType}/FilterPage/SpeakerFIlterPageDetail?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(speakerCollection))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(ViewModel.FilterTypes))}");
                            }
                            if (viewModel.type == SearchFields.Institution)
                            {
                                ObservableCollection<SearchFilter> speakerCollection = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(t => t.FilterType == SearchFields.Institution));
                                await Shell.Current.GoToAsync($"//{tempModelType}/FilterPage/InstitutionsFilterPageDetail?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(speakerCollection))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(ViewModel.FilterTypes))}");
                            }
                            if (viewModel.type == SearchFields.PublicationDate)
                            {
                                ObservableCollection<SearchFilter> categoryCollection = new ObservableCollection<SearchFilter>(ViewModel.SearchFIlters.Where(v => v.FilterType == SearchFields.PublicationDate));
                                await Shell.Current.GoToAsync($"//{tempModelType}/FilterPage/PublicationFIlterPageDetail?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(categoryCollection))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(ViewModel.FilterTypes))}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from the filter lookup, serialization and navigation. The
                    // handler is an async lambda attached to an event, so an exception that
                    // escaped it would not reach any caller. The user sees a generic message and
                    // the error is logged.
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    UtilityExtension.AnalyticsLogError(ex, "Error while Filter Page Init.");
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The base call runs before the view model's own appearing logic.
            ViewModel.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            // The order is reversed here: the view model handles disappearing before the base page
            // does.
            ViewModel.OnDisappearing();
            base.OnDisappearing();
        }
    }
}
