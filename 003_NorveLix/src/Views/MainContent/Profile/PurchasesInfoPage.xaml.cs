/*
 * A Xamarin.Forms page that builds its XAML layout and uses its back button to return to the
 * previous Shell page.
 */
using System;
using NorveLix.ViewModels;
using Xamarin.Forms;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class PurchasesInfoPage : ContentPage
    {
        public PurchasesInfoPage()
        {
            InitializeComponent ();
            InitalLoad();
        }
        void InitalLoad()
        {
        }

        async void BackButton_Clicked(object sender, EventArgs e)
        {
            // The ".." route makes Shell go back one level.
            await Shell.Current.GoToAsync("..");
        }
    }
}
