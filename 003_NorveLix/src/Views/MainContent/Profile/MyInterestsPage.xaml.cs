using NorveLix.Models;
using NorveLix.ViewModels.Search;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyInterestsPage : ContentPage
    {
        internal RecommendedViewModel ViewModel { get; set; }

        public MyInterestsPage()
        {
            InitializeComponent();
            // This must run after InitializeComponent, which sets its own RecommendedViewModel
            // from the XAML. Taking it here makes the bindings and the ViewModel property share
            // one instance.
            ViewModel = (RecommendedViewModel)this.BindingContext;
        }

        private void listInterestView_SelectionChanged(object sender, Syncfusion.ListView.XForms.ItemSelectionChangedEventArgs e)
        {
            try
            {
                // Items are matched by Name, so duplicate names resolve to the first. Under
                // SingleDeselect a tap on a new item also removes the one selected before, so the tapped item is the added one.
                var index = ViewModel.InterestsInfo.ToList().FindIndex(a => a.Name == ((e.AddedItems.Count > 0 ? e.AddedItems : e.RemovedItems).FirstOrDefault() as MyInterests).Name);
                ViewModel.InterestsInfo[index].IsSelected = !ViewModel.InterestsInfo[index].IsSelected;
                ViewModel.IsSaveBtnEnabled = true;
            }
            catch (Exception ex)
            {
               
            }


        }
    }
}
