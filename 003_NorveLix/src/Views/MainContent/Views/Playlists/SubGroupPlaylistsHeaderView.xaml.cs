/*
 * A content view whose back tap removes the top page from the current Shell navigation stack.
 */
using NorveLix.Fonts;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views.Playlists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubGroupPlaylistsHeaderView : ContentView
    {
        public SubGroupPlaylistsHeaderView()
        {
            InitializeComponent();
        }

        private async void BackTapped(object sender, EventArgs args)
        {
            // Pops from the navigation of whichever Shell is current.
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
