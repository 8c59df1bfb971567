/*
 * Backs a publication filter page whose list works as a single-select toggle: tapping an entry
 * flips its selection, clears every other entry, and turns the chosen entry into one search filter
 * on the view model. The page creates its own view model, binds to it, and forwards appearing and
 * disappearing events to it.
 */
using NorveLix.Models;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using ApiSDK.MyLibrary;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Resources;


namespace NorveLix.Views.MainContent.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublicationFIlterPageDetail : ContentPage
    {
        PublicationFIlterPageDetailViewModel ViewModel = new PublicationFIlterPageDetailViewModel();
        public PublicationFIlterPageDetail()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
            base.OnDisappearing();
        }


        private async void listView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var item = e.ItemData as PublicationDetail;

                // Tapping the already selected entry deselects it, which leaves no filter below.
                item.IsSelected = !item.IsSelected;

                int oldIndex = ViewModel.DetailModel.IndexOf(item);

                // The Where predicate always returns true, so every item is copied; the pass is
                // used to set IsSelected, and only the tapped item keeps its toggled state.
                ObservableCollection<PublicationDetail> itemSource = new ObservableCollection<PublicationDetail>(ViewModel.DetailModel.Where(q =>
                {
                    if (q.Id == item.Id)
                    {
                        q.IsSelected = item.IsSelected;
                    }
                    else
                    {
                        q.IsSelected = false;
                    }
                    return true;
                }));


                // SelectedItems is replaced on each tap, so it holds at most one filter.
                ViewModel.SelectedItems = new ObservableCollection<SearchFilter>();

                if (item.IsSelected == true)
                {
                    ViewModel.SelectedItems.Add(new SearchFilter { FilterType = SearchFields.PublicationDate, ItemId = item.Id.ToString(), Value = item.PubType.ToString() });

                }


                ViewModel.DetailModel = itemSource;
            }
            catch (Exception ex)
            {
                // Any failure, including ItemData not being a PublicationDetail so item is null,
                // shows an alert and is logged instead of escaping this async void handler.
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                UtilityExtension.AnalyticsLogError(ex, "Error while tapping on list item on Publication Filter Page Detail");

            }
        }



    }
}
