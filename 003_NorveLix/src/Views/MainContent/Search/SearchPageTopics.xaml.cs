/*
 * Shows search topics and opens a page for the one tapped. "State Requirements" opens the
 * state-requirements page, and every other topic opens a specialty page built from its name. Both
 * pages receive this page's playlist ID, so a caller should set it before any tap.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Models;

namespace NorveLix.Views.MainContent.Search
{
    public partial class SearchPageTopics : ContentPage
    {
        /// <summary>
        /// Forwarded unchanged to whichever page the tap opens.
        /// </summary>
        public int playlistIDToAddLectures { get; set; }
        public SearchPageTopics()
        {
            InitializeComponent();
            headerView.setTitle("Topics");
            headerView.showBackButton();
        }

        private async void TopicSearchTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var selectedTopic = e.ItemData as SearchTopic;
            // Exact, case-sensitive match against the topic name.
            if (selectedTopic.TopicName == "State Requirements")
            {
                var pageToPush = new SearchStateRequirementsPage { };
                pageToPush.playlistIDToAddLectures = playlistIDToAddLectures;
                await Shell.Current.Navigation.PushAsync(pageToPush);
            }
            else
            {
                var pageToPush = new SearchSpecialtyTopicsPage(selectedTopic.TopicName);
                pageToPush.playlistIDToAddLectures = playlistIDToAddLectures;
                await Shell.Current.Navigation.PushAsync(pageToPush);
            }
        }
    }
}
