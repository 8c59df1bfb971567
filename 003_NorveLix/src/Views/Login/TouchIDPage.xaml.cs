/*
 * Page bound to its own TouchIdViewModel; both buttons pop back to the previous page, and the
 * enable button first stores true under Constants.TouchIDStatus in Preferences.
 */
using System;
using NorveLix.Services;
using NorveLix.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TouchIDPage : ContentPage
    {

        private TouchIdViewModel ViewModel = new TouchIdViewModel();

        public TouchIDPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        private async void GobackButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void EnableTouchIDButton_Clicked(object sender, EventArgs e)
        {
            // Written before popping, so the flag is stored even if navigation fails; nothing on
            // this page sets it back to false.
            Preferences.Set(Constants.TouchIDStatus, true);
            await Navigation.PopAsync();
        }
    }
}
