/*
 * Shows a list of qualifier filters bound to its own view model and forwards appearing and
 * disappearing to that view model. Tapping a row flips its IsSelected flag and adds or removes a
 * matching SearchFilter in the view model's SelectedItems, keyed by the qualifier id as a string.
 * The search bar passes text to the view model only when it becomes null or empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QualifiersFilterPageDetail : ContentPage
    {
        QualifiersFilterPageDetailViewModel ViewModel = new QualifiersFilterPageDetailViewModel();

        public QualifiersFilterPageDetail()
        {
            InitializeComponent();
            this.BindingContext = ViewModel;

            SearchBar.TextChanged += (sender, e) => 
            {
                string filter = e.NewTextValue;
                // Only cleared text reaches SearchTextChanged; non-empty text is not forwarded
                // here.
                if (string.IsNullOrEmpty(filter))
                    ViewModel.SearchTextChanged(filter);

            };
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

        async void listView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var item = (ApiSDK.QualifiesDetail)e.ItemData;
                item.IsSelected = !item.IsSelected;
                // If the item is not in DetailModel, IndexOf gives -1, the next assignment throws,
                // and the catch block handles it.
                int Selectedindex = ViewModel.DetailModel.IndexOf(item);
                ObservableCollection<ApiSDK.QualifiesDetail> tempModel = ViewModel.DetailModel;
                tempModel[Selectedindex] = item;
                // Matching compares strings, so a QualifiesId of 7 matches a SearchFilter whose
                // ItemId is "7".
                var favItem = ViewModel.SelectedItems?.Where(searchFilter => searchFilter.ItemId == item.QualifiesId.ToString()).FirstOrDefault();
                if (favItem != null)
                {
                    ViewModel.SelectedItems.Remove(favItem);
                }
                else
                {
                    // SelectedItems can be null until the first selection, so it is created on
                    // demand.
                    if (ViewModel.SelectedItems == null)
                        ViewModel.SelectedItems = new ObservableCollection<ApiSDK.MyLibrary.SearchFilter>();
                    ViewModel.SelectedItems.Add(new ApiSDK.MyLibrary.SearchFilter { FilterType = ApiSDK.MyLibrary.SearchFields.Qualifies, ItemId = item.QualifiesId.ToString(), Value = item.QualifiesGuid.ToString() });
                }

                ViewModel.DetailModel = tempModel;
            }
            catch (Exception ex)
            {
                // A tap that fails shows a short alert and is then logged, without rethrowing.
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while tapping on list item on Qualifiers Filter Page Detail");
            }
        }
    }
}
