using NorveLix.Controls;
using NorveLix.Views.Cells;
using NorveLix.Views.MainContent.Library;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views.Library
{
    public partial class NewLibrary : ContentView
    {
        public static readonly BindableProperty LibraryTypeProperty =
            BindableProperty.Create(nameof(LibraryType), typeof(LibraryViewType), typeof(NewLibrary), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaylistProperty =
            BindableProperty.Create(nameof(Playlist), typeof(ApiSDK.Playlists.Models.PlayList), typeof(NewLibrary), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsDownloadedPlaylistLecturesProperty =
            BindableProperty.Create(nameof(IsDownloadedPlaylistLectures), typeof(bool), typeof(NewLibrary), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsCatalogProperty =
            BindableProperty.Create(nameof(IsCatalog), typeof(bool), typeof(NewLibrary), null, BindingMode.TwoWay);

        public LibraryViewType LibraryType { get; set; }

        public ApiSDK.Playlists.Models.PlayList Playlist { get; set; }

        public bool IsDownloadedPlaylistLectures { get; set; }

        public bool IsCatalog { get; set; }

        /// <summary>
        /// Builds the lecture card template. Each card follows the library's catalog mode and
        /// reports when it is selected.
        /// </summary>
        private DataTemplate CreateLectureCardTemplate()
        {
            return new DataTemplate(() =>
            {
                var cardView = new CardView();
                // Each card's BindingContext is its lecture item, so IsCatalog binds to
                // NewLibViewName as its source instead. This lets one switch of catalog mode reach
                // every card.
                cardView.SetBinding(CardView.IsCatalogProperty, new Binding("IsCatalog", source: NewLibViewName));
                // The "." path passes the whole lecture item to the card, not one of its
                // properties.
                cardView.SetBinding(CardView.LectureObjProperty, new Binding("."));
                // The template factory runs once per created card, so every card gets its own
                // subscription to the selection handler.
                cardView.OnSelectCardItem += CardView_OnSelectCardItem;
                // The first color is used in the light theme and the second in the dark theme.
                cardView.SetAppThemeColor(MyViewCell.SelectedItemBackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
                return cardView;
            });
        }

        private DataTemplate CreatePlayListItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var nameLabel = new Label
                {
                    FontFamily = "Avenir-Heavy",
                    FontSize = 16
                };
                // Binds the name without HTML, so markup in a playlist name is not shown as text.
                nameLabel.SetBinding(Label.TextProperty, "PlayListNameWithOutHTML");
                nameLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#005B92"), Color.FromHex("#ffffff"));

                layout.Children.Add(nameLabel);
                return layout;
            });
        }
    }
}
