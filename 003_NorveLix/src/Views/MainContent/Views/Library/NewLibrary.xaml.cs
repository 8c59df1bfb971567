using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ApiSDK.MyLibrary;
using NorveLix.Controls;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels;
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
    /// <summary>
    /// A list of lecture cards with its sort and filter buttons, multi-select bar and
    /// add-to-playlist popup; its LibraryViewModel loads the lectures of LibraryType.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewLibrary : ContentView
    {
        public static readonly BindableProperty LibraryTypeProperty =
            BindableProperty.Create(nameof(LibraryType), typeof(LibraryViewType), typeof(NewLibrary), LibraryViewType.All, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((NewLibrary)b).SetLibraryType((LibraryViewType)n));

        public static readonly BindableProperty PlaylistProperty =
            BindableProperty.Create(nameof(Playlist), typeof(ApiSDK.Playlists.Models.PlayList), typeof(NewLibrary), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((NewLibrary)b).ViewModel.PlaylistObj = (ApiSDK.Playlists.Models.PlayList)n);

        public static readonly BindableProperty IsDownloadedPlaylistLecturesProperty =
            BindableProperty.Create(nameof(IsDownloadedPlaylistLectures), typeof(bool), typeof(NewLibrary), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((NewLibrary)b).ViewModel.IsDownloadedPlaylistLectures = (bool)n);

        public static readonly BindableProperty IsCatalogProperty =
            BindableProperty.Create(nameof(IsCatalog), typeof(bool), typeof(NewLibrary), false, BindingMode.TwoWay);

        /// <summary>
        /// Which lectures the list shows.
        /// </summary>
        public LibraryViewType LibraryType
        {
            get => (LibraryViewType)GetValue(LibraryTypeProperty);
            set => SetValue(LibraryTypeProperty, value);
        }

        /// <summary>
        /// The playlist whose lectures a Playlist list shows.
        /// </summary>
        public ApiSDK.Playlists.Models.PlayList Playlist
        {
            get => (ApiSDK.Playlists.Models.PlayList)GetValue(PlaylistProperty);
            set => SetValue(PlaylistProperty, value);
        }

        /// <summary>
        /// True when a Playlist list shows the playlist's downloaded lectures.
        /// </summary>
        public bool IsDownloadedPlaylistLectures
        {
            get => (bool)GetValue(IsDownloadedPlaylistLecturesProperty);
            set => SetValue(IsDownloadedPlaylistLecturesProperty, value);
        }

        /// <summary>
        /// True when the cards show catalog lectures (buy, add and sample buttons).
        /// </summary>
        public bool IsCatalog
        {
            get => (bool)GetValue(IsCatalogProperty);
            set => SetValue(IsCatalogProperty, value);
        }

        /// <summary>
        /// The list's view model, also its BindingContext.
        /// </summary>
        public LibraryViewModel ViewModel { get; }

        public NewLibrary()
        {
            ViewModel = new LibraryViewModel();
            ViewModel.SelectedLectureItems = new ObservableCollection<LibraryForSP>();
            SetLibraryType(LibraryType);
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            InitializeComponent();
            LibraryListView.ItemTemplate = CreateLectureCardTemplate();
            PlaylistPicker.ItemTemplate = CreatePlayListItemTemplate();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Loads the list afresh (first page).
        /// </summary>
        public async void OnViewAppeared()
        {
            ViewModel.isLoading = false;
            await ViewModel.FetchLectures(-1);
        }

        /// <summary>
        /// Registers this device with the member's account once.
        /// </summary>
        public async void UpdateCustomerId()
        {
            if (Preferences.Get("isCustomerIdUpdated", "0") != "1")
            {
                await ViewModel.UpdateCustomerID();
            }
        }

        /// <summary>
        /// Hands the list type to the view model, with the sort options that fit it and the
        /// filters the member locked for it.
        /// </summary>
        void SetLibraryType(LibraryViewType type)
        {
            ViewModel.ViewModelType = type;
            ViewModel.SortByActionSheet.SortByModelList = type == LibraryViewType.Catalog || type == LibraryViewType.MyLibrary
                ? Utility.Instance().SearchSortModels
                : Utility.Instance().LibrarySortModels;
            var locked = Preferences.Get($"{Constants.kSharedFilterLockObject}_{type}", null);
            if (!string.IsNullOrEmpty(locked))
            {
                ViewModel.SearchReq.Filters = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(locked);
            }
        }

        /// <summary>
        /// Entering or leaving multi-select marks every card and redraws them, with no card
        /// ticked.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(LibraryViewModel.IsTableviewEdited) || ViewModel.Lectures == null)
            {
                return;
            }
            ViewModel.SelectedLectureItems = new ObservableCollection<LibraryForSP>();
            foreach (var lecture in ViewModel.Lectures)
            {
                lecture.isTableviewEdited = ViewModel.IsTableviewEdited;
                lecture.isSelected = false;
            }
            ViewModel.Lectures = new ObservableCollection<LibraryForSP>(ViewModel.Lectures);
        }

        /// <summary>
        /// In multi-select a tap ticks or unticks the lecture.
        /// </summary>
        void LibraryListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!ViewModel.IsTableviewEdited || !(e.Item is LibraryForSP lecture))
            {
                return;
            }
            lecture.isSelected = !lecture.isSelected;
            var selected = ViewModel.SelectedLectureItems.FirstOrDefault(l => l.LectureId == lecture.LectureId);
            if (selected != null)
            {
                ViewModel.SelectedLectureItems.Remove(selected);
            }
            if (lecture.isSelected)
            {
                ViewModel.SelectedLectureItems.Add(lecture);
            }
            MessagingCenter.Send(this, Constants.kSelectionChangedCardView, (long)lecture.LectureId);
        }

        /// <summary>
        /// When the last loaded card of a server list shows, the next page is loaded (until
        /// TotalCount is reached); downloaded and playlist lists come whole.
        /// </summary>
        async void LibraryListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var lectures = ViewModel.Lectures;
            if (ViewModel.ViewModelType == LibraryViewType.Downloaded || ViewModel.ViewModelType == LibraryViewType.Playlist
                || ViewModel.isLoading || lectures == null || lectures.Count == 0 || lectures.Count >= lectures[0].TotalCount)
            {
                return;
            }
            if (e.Item == lectures[lectures.Count - 1])
            {
                await ViewModel.FetchLectures(ViewModel.PageNumber);
            }
        }

        /// <summary>
        /// Passes a card's request to the view model.
        /// </summary>
        void CardView_OnSelectCardItem(object sender, MyCardEventArgs e)
        {
            ViewModel.CarViewOptions((LibraryForSP)e.Result, e.Type);
        }

        /// <summary>
        /// Closes the add-to-playlist popup.
        /// </summary>
        void PopUpCancelButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.ShowAddToPlayListPopUp = false;
        }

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
