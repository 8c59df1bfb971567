/*
 * Builds the search page: it sets a three-character minimum on the search validator, adjusts the
 * layout margins and picks the navigation bar text color from the cached dark-mode setting.
 * Tapping the filter button splits the search text into words and pushes a results page with that
 * word list.
 */
using ApiSDK;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Static, so it is resolved once for the type and shared by every SearchPage instance.
        /// </summary>
        static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();
        public SearchPage()
        {
            InitializeComponent();
            MinLengthVal.MinimumLength = 3;
            LayoutView.Margin = new Thickness(-1, -3, -1, -5);
            if (DataCache.DarkModeEnabled == true)
            {
                SearchMainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            }
            else
            {
                SearchMainPage.SetValue(NavigationPage.BarTextColorProperty, Color.Black);
            }
            searchFilterBtn.Tapped += SearchFilterBtn_Tapped;
        }

      

        private void SearchFilterBtn_Tapped(object sender, EventArgs e)
        {
            // The push runs on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // For example, "heart  failure" with two spaces becomes ["heart", "", "failure"],
                // because Split keeps empty entries.
                await Shell.Current.Navigation.PushAsync(new searchResultsPage(SearchKeyword.Text.Split(' ').ToList(), null, null, null, null));
            });
        }
    }
}
