/*
 * Shows a caller-supplied title and body text on a page, and its close button pops the topmost
 * modal page off the app's main navigation stack.
 */
using NorveLix.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreInformationPage : ContentPage
    {

        public MoreInformationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call after construction, once InitializeComponent has created the labels.
        /// </summary>
        public void InitForm(string title, string body)
        {
            lblTitle.Text = title;
            lblBody.Text = body;
        }

        void btnClose_Clicked(object sender, EventArgs e)
        {
            // Pops whatever modal page is on top, not necessarily this one; the returned task is
            // not awaited.
            App.Current.MainPage.Navigation.PopModalAsync();
        }

    }
}
