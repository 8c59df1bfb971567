/*
 * Runs a tabbed library page where each tab's content is a NewLibrary view bound to a
 * LibraryViewModel. The constructor hooks up mini player messages and a handler on the shell's tab
 * bar. OnAppearing deletes undownloaded lectures, may open a quick guide and loads the visible tab
 * once. Selecting a tab restyles the titles and refetches lectures through that tab's view model.
 * DisableMultiSelect is shared by the tab bar handler, page disappearance and tab selection, so no
 * tab keeps edit mode or its playlist popup open afterwards.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using Syncfusion.XForms.TabView;
using NorveLix.ViewModels;
using System.Collections.ObjectModel;
using NorveLix.Models;
using NorveLix.Utils;
using NorveLix.Services;
using NorveLix.Resources;
using Xamarin.Essentials;
using NorveLix.Views.MainContent.Views.Library;
using NorveLix.Views.MainContent.Views;
using NorveLix.Interfaces;

namespace NorveLix.Views.MainContent.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LibraryPage : ContentPage
    {
        private ObservableCollection<BookInfo> bookInfo;
        public  NewLibrary NewLibraryView { get; set; }
        private LibraryViewModel selectedTabVM;
        private NewLibrary selectedContent;
        private IDownLoader downLoader = DependencyService.Get<IDownLoader>();
        /// <summary>
        /// Set on the first OnAppearing so that later appearances do not reload the tab content.
        /// </summary>
        private bool libraryDataLoaded;

        public ObservableCollection<BookInfo> BookInfo 
        { 
            get => bookInfo;
            set => bookInfo = value;
        }

        public LibraryPage()
        {
            InitializeComponent();
            // When offline at construction, the tab view starts at index 2 instead of its default
            // selection.
            if (!InternetConnectivity.Instance.IsConnected)
            {
                LibTab.SelectedIndex = 2;
            }

            // The bool payload is ignored, so any ShowMiniPlayer message expands the player row.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) => 
            {
                showMiniPlayer();
            });

            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) => {
                hideMiniPlayer();
            });

            // The reply to this request arrives through the two subscriptions above, so they must
            // be registered before it is sent.
            MessagingCenter.Send(this as ContentPage, "ShouldIShowMiniPlayer", true);

            (Shell.Current.CurrentItem as TabBar).PropertyChanged += (o, e) =>
            {
                // Any change of the tab bar's current item clears multi-select in every library
                // tab.
                if (e.PropertyName == "CurrentItem")
                {

                    DisableMultiSelect();

                }
            };

        }

        private void hideMiniPlayer()
        {
            // A height of 0 collapses the mini player row, and showMiniPlayer restores it to 44.
            miniplayerlib.HeightRequest = 0;
        }

        private void showMiniPlayer()
        {
            miniplayerlib.HeightRequest = 44;
        }

        private async void ShowQuickGuidePage()
        {
            // The guide opens when no version is stored (default "0") or the stored one is older:
            // stored 1.2 against current 1.3 compares below zero, while an equal version skips it.
            if (Preferences.Get("SavedCurrentVersion", "0") == "0" || new Version(Preferences.Get("SavedCurrentVersion", "0")).CompareTo(new Version(VersionTracking.CurrentVersion)) < 0)
            {
                // Because the version is stored before navigating, coming back from the guide
                // fails this check.
                Preferences.Set("SavedCurrentVersion", VersionTracking.CurrentVersion);
                await Shell.Current.GoToAsync("QuickGuidePage");
            }
            Preferences.Set("SavedCurrentVersion", VersionTracking.CurrentVersion);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // A false result only shows a short alert, and the rest of the method still runs.
            if(! await LectureGroup.DeleteUnDownloadedLecturesAsync()) 
            {
                await Utility.ShortAlert("Error while deleting the lecture");
            }

            // This call is not awaited, so the loading below goes ahead while the guide navigation
            // may still be running.
            ShowQuickGuidePage();

            // The tab on screen is loaded on the page's first appearance.
            if (!libraryDataLoaded)
            {
                libraryDataLoaded = true;

                // Before any tab has been selected, selectedContent is null, so the all-items tab
                // is loaded.
                if (selectedContent == null)
                {
                    LibAllItemContent.OnViewAppeared();
                }
                else
                {
                    selectedContent.OnViewAppeared();
                }
            }

            // Unlike the one-time tab load, these two refresh on every appearance.
            LibAllItemContent.UpdateCustomerId();

            HeaderView.updateCreditScore();

        }
        protected override void OnDisappearing()
        {
            DisableMultiSelect();
            MessagingCenter.Send(this, Constants.kDismissDropDowns);
            base.OnDisappearing();
        }

        public void DisableMultiSelect()
        {
            foreach (SfTabItem item in LibTab.Items)
            {
                LibraryViewModel viewModel = item.Content.BindingContext as LibraryViewModel;
                // Multi-select is reset only in tabs that are being edited, but the playlist popup
                // is hidden in all of them.
                if (viewModel.IsTableviewEdited)
                {
                    viewModel.ShowMultiSelectListView(false, "");
                }
                viewModel.ShowAddToPlayListPopUp = false;
            }
        }

        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            // FileSaved chooses the alert text, and the alert task is not awaited.
            if (e.FileSaved)
            {
                DisplayAlert("File Downloader", "Sample Audiofile Saved Successfully", "Close");
            }
            else
            {
                DisplayAlert("File Downloader", "Error while saving the file", "Close");
            }
        }

        private void ListItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Every tapped item starts the same fixed download, and the tapped item itself is not
            // used.
            downLoader.DownloadFile("https://file-examples-com.github.io/uploads/2017/11/file_example_MP3_700KB.mp3", "Xamarin_Test");
        }

        private async void SfTabView_TabItemTapped(object sender, Syncfusion.XForms.TabView.TabItemTappedEventArgs e)
        {
            // When offline, setting Cancel keeps the current tab for any tab not titled
            // "Downloaded"; dropdowns are dismissed in either case.
            if (!InternetConnectivity.Instance.IsConnected && !e.TabItem.Title.Equals("Downloaded"))
            {
                e.Cancel = true;
                await Utility.ShortAlert(AppResource.LectureDownloadedTabNavigateMessage);
            }
            MessagingCenter.Send(this, Constants.kDismissDropDowns);
        }



        private void SfTabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            // e.Index picks the tab item, whose content becomes selectedContent so that
            // OnAppearing loads it later.
            LibraryViewModel viewModel = (sender as SfTabView).Items[e.Index].Content.BindingContext as LibraryViewModel ;
            selectedContent = (sender as SfTabView).Items[e.Index].Content as NewLibrary;
            DisableMultiSelect();
            foreach (SfTabItem item in (sender as SfTabView).Items)
            {
                // The selected tab's title gets the heavy bold font, and every other title gets
                // the medium regular font.
                if (item.Title == e.Name)
                {
                    item.TitleFontAttributes = FontAttributes.Bold;
                    item.TitleFontFamily = "AvenirHeavy";
                }
                else
                {
                    item.TitleFontAttributes = FontAttributes.None;
                    item.TitleFontFamily = "AvenirMedium";
                }
            }



            Device.BeginInvokeOnMainThread(async () => {
                // The fetch is queued on the UI thread (it shows the loading page and fills the
                // list), and the loading flag is cleared first so that FetchLectures is not
                // skipped as already in progress.
                viewModel.isLoading = false;
                await viewModel.FetchLectures(-1);
            });
        }

        void refreshLectures(LibraryViewModel viewModel)
        {
            // This does the same reset-and-fetch as SfTabView_SelectionChanged, but on a
            // thread-pool thread instead of the UI thread.
            Task.Run(async () => {
                viewModel.isLoading = false;
                await viewModel.FetchLectures(-1);
            });
        }   
    }
}
