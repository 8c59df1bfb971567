/*
 * Header view whose title label, close button and back button are only made visible by its
 * methods, never hidden again, while its back handler pops the current Shell page.
 */
using NorveLix.Fonts;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomHeaderView : ContentView
    {
        public CustomHeaderView()
        {
            // Must run before the setters below, since it creates TitleLbl, BtnClose and BtnBack.
            InitializeComponent();
        }


        public void setTitle(String title)
        {
            TitleLbl.Text = title;
            TitleLbl.IsVisible = true;
        }

        public void showCloseBtn()
        {
            BtnClose.IsVisible = true;
        }

        public void showBackButton()
        {
            BtnBack.IsVisible = true;
        }
        /// <summary>
        /// Being async void lets it serve as an event handler; it awaits popping the top page of
        /// the current Shell navigation stack.
        /// </summary>
        private async void BackTapped(object sender, EventArgs args)
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
