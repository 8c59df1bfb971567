/*
 * Builds one radio button per supplied string inside SortRadioGroup. When a button becomes
 * checked, its text is stored in SelectedRadioItem, passed to the view model's SetOption, and sent
 * as the name query value when navigating through Shell to InboxPage.
 */
using System.Collections.Generic;
using NorveLix.ViewModels;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomActionSheet : ContentPage
    {
        private string selectedRadioItem;
        private CustomActionSheetViewModel viewModel = new CustomActionSheetViewModel();
        /// <summary>
        /// Each string in actionItems becomes one button label in list order; duplicates give
        /// duplicate buttons.
        /// </summary>
        public CustomActionSheet(List<string> actionItems)
        {
            InitializeComponent();
            BindingContext = viewModel;
            foreach(var item in actionItems)
            {
                var radioButton = new SfRadioButton()
                {
                    Text = item,
                };
                radioButton.StateChanged += RadioButton_StateChanged;
                SortRadioGroup.Children.Add(radioButton);
            }
        }

        private async void RadioButton_StateChanged(object sender, StateChangedEventArgs e)
        {
            // IsChecked is nullable, so null and unchecked changes are ignored; only the newly
            // checked button acts.
            if (e.IsChecked != null)
            {
                var currentState = (bool)e.IsChecked;

                if (currentState == true)
                {
                    SelectedRadioItem = (sender as SfRadioButton).Text;
                    viewModel.SetOption(SelectedRadioItem);
                    // For an item "Date", the route becomes InboxPage?name=Date.
                    await Shell.Current.GoToAsync($"InboxPage?name={SelectedRadioItem}");
                }
            }
        }

        public string SelectedRadioItem
        {
            get
            {
                return selectedRadioItem;
            }
            set
            {
                selectedRadioItem = value;
                // Notifies listeners bound to the page itself, not to the view model set as
                // BindingContext.
                OnPropertyChanged(nameof(SelectedRadioItem));
            }
        }

        protected override void OnAppearing()
        {

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
