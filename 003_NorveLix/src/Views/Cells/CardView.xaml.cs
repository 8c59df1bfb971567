/*
 * Binds one lecture card in a list to its own commands and display state, since the cell's view
 * uses the cell itself as binding context. User actions do not act on the lecture directly: each
 * command checks the bound LectureObj and raises OnSelectCardItem with a CardSelectionType,
 * leaving play, download, overflow and detail handling to the listener. Purchases are the
 * exception and go straight to App.AppPurchaseCtrl. Broadcast messages keyed by lecture id drive
 * the download ring, the download icon, the selection checkbox and the purchase layout, and each
 * handler compares the id with LectureObj because every card receives every message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using NorveLix.Controls;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.Views.MainContent.Views.Library;
using ApiSDK.MyLibrary;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardView : MyViewCell, INotifyPropertyChanged
    {
        /// <summary>
        /// Backs the download ring; message handlers set it to 0 when a download starts or is
        /// cancelled and to the latest int value from progress messages.
        /// </summary>
        private double downloadCircleProgressViewProgress;
        private bool _isDownloadProgressViewVIsible;
        private ICommand downloadCellCommand;
        private ICommand overFlowMenuCommand;
        private ICommand moreInformationCommand;
        private ICommand ccircilarProgressViewClickedCommand;
        private ICommand playBtnClickedCommand;
        private ICommand buyBtnClickedCommand;
        private ICommand playClickedCommand;
        private ICommand samplePlayBtnClickedCommand;
        /// <summary>
        /// Raises the audio-player selection when the card is tapped; its handler is attached in
        /// the constructor.
        /// </summary>
        private TapGestureRecognizer TapPlayGestureRecognizer { get; set; } = new TapGestureRecognizer();
        private bool _isDownloadImgBtnVIsible;
        private bool isPlayStackLayoutNameVisible;
        /// <summary>
        /// Column placement values exposed for layout binding; the name block spans 1 column and
        /// the grid spans 2 until a caller changes them, and the column starts at 0.
        /// </summary>
        int isCardViewNameStackLayoutNameColumnSpanCell = 1;
        bool isCellSelected;
        bool isSelectionImgCellVisible;
        ICommand addToLibraryCommand;
        int isCardViewGridColumnCell;
        int isCardViewGridColumnSpanCell = 2;

        /// <summary>
        /// Icon for the download button, switched between the downloaded and not-downloaded images
        /// for the current light or dark theme.
        /// </summary>
        Xamarin.Forms.ImageSource downloadImgBtnSource;

        /// <summary>
        /// Raised for every user action the card does not handle itself; the event args carry the
        /// bound lecture and a CardSelectionType naming the action.
        /// </summary>
        public event OnSelectCardViewItem OnSelectCardItem;

        /// <summary>
        /// Backed by a bindable property, so the list can supply the lecture through binding; it is
        /// null until set, and every command and message handler checks for that.
        /// </summary>
        public LibraryForSP LectureObj
        {
            get
            {
                return (LibraryForSP)GetValue(LectureObjProperty);
            }
            set
            {
                SetValue(LectureObjProperty, value);
            }
        }
        /// <summary>
        /// Each notifying property below raises PropertyChanged under its own name so the XAML
        /// bindings on View refresh; the names passed must match the property names exactly.
        /// </summary>
        public double DownloadCircleProgressViewProgress
        {
            get { return downloadCircleProgressViewProgress; }
            set { downloadCircleProgressViewProgress = value; OnPropertyChanged("DownloadCircleProgressViewProgress"); }
        }
        public bool isDownloadProgressViewVIsible
        {
            get { return _isDownloadProgressViewVIsible; }
            set { _isDownloadProgressViewVIsible = value; OnPropertyChanged("isDownloadProgressViewVIsible"); }
        }
        public ICommand DownloadCellCommand
        {
            get { return downloadCellCommand; }
            set { downloadCellCommand = value; OnPropertyChanged("DownloadCellCommand"); }
        }
        public ICommand OverFlowMenuCommand
        {
            get { return overFlowMenuCommand; }
            set { overFlowMenuCommand = value; OnPropertyChanged("OverFlowMenuCommand"); }
        }
        public ICommand MoreInformationCommand
        {
            get { return moreInformationCommand; }
            set { moreInformationCommand = value; OnPropertyChanged("MoreInformationCommand"); }
        }
        public ICommand CircilarProgressViewClickedCommand
        {
            get { return ccircilarProgressViewClickedCommand; }
            set { ccircilarProgressViewClickedCommand = value; OnPropertyChanged("CircilarProgressViewClickedCommand"); }
        }
        public ICommand PlayBtnClickedCommand
        {
            get { return playBtnClickedCommand; }
            set { playBtnClickedCommand = value; OnPropertyChanged("PlayBtnClickedCommand"); }
        }
        public ICommand BuyBtnClickedCommand
        {
            get { return buyBtnClickedCommand; }
            set { buyBtnClickedCommand = value; OnPropertyChanged("BuyBtnClickedCommand"); }
        }
        public ICommand PlayClickedCommand
        {
            get { return playClickedCommand; }
            set { playClickedCommand = value; OnPropertyChanged("PlayClickedCommand"); }
        }
        public ICommand SamplePlayBtnClickedCommand
        {
            get { return samplePlayBtnClickedCommand; }
            set { samplePlayBtnClickedCommand = value; OnPropertyChanged("SamplePlayBtnClickedCommand"); }
        }
        public bool isDownloadImgBtnVIsible
        {
            get { return _isDownloadImgBtnVIsible; }
            set { _isDownloadImgBtnVIsible = value; OnPropertyChanged("isDownloadImgBtnVIsible"); }
        }
        public int IsCardViewNameStackLayoutNameColumnSpanCell
        {
            get
            {
                return isCardViewNameStackLayoutNameColumnSpanCell;
            }
            set { isCardViewNameStackLayoutNameColumnSpanCell = value; OnPropertyChanged("IsCardViewNameStackLayoutNameColumnSpanCell"); }
        }

        public bool IsPlayStackLayoutNameVisible
        {
            get { return isPlayStackLayoutNameVisible; }
            set
            {
                isPlayStackLayoutNameVisible = value;
                OnPropertyChanged("IsPlayStackLayoutNameVisible");
            }
        }
        public bool IsCellSelected
        {
            get
            {
                return isCellSelected;
            }
            set
            {
                isCellSelected = value;
                OnPropertyChanged("IsCellSelected");
            }
        }
        public bool IsSelectionImgCellVisible
        {
            get
            {
                return isSelectionImgCellVisible;
            }
            set
            {
                isSelectionImgCellVisible = value;
                OnPropertyChanged("IsSelectionImgCellVisible");
            }
        }
        public ICommand AddToLibraryCommand
        {
            get { return addToLibraryCommand; }
            set { addToLibraryCommand = value; OnPropertyChanged("AddToLibraryCommand"); }
        }
        public int IsCardViewGridColumnCell
        {
            get { return isCardViewGridColumnCell; }
            set { isCardViewGridColumnCell = value; OnPropertyChanged("IsCardViewGridColumnCell"); }
        }

        public int IsCardViewGridColumnSpanCell
        {
            get { return isCardViewGridColumnSpanCell; }
            set { isCardViewGridColumnSpanCell = value; OnPropertyChanged("IsCardViewGridColumnSpanCell"); }
        }

        public Xamarin.Forms.ImageSource DownloadImgBtnSource
        {
            get { return downloadImgBtnSource; }
            set { downloadImgBtnSource = value; OnPropertyChanged("DownloadImgBtnSource"); }
        }
        /// <summary>
        /// Plain properties with no change notification; they hold the download state that the
        /// theme handler and DownloadCellCommand read, and a binding to them would not refresh.
        /// </summary>
        public bool isDownloading { get; set; }
        public bool isDownloaded { get; set; }
        public bool isDownload { get; set; }
        /// <summary>
        /// Backed by a bindable property, so it can be set from XAML or a binding.
        /// </summary>
        public bool IsCatalog
        {
            get
            {
                return (bool)GetValue(IsCatalogProperty);
            }
            set
            {
                SetValue(IsCatalogProperty, value);
            }
        }

        public bool disable { get; private set; }

        public CardView()
        {
            InitializeComponent();
            // Points the cell's view at the cell itself, so the XAML binds to the commands and
            // visibility properties declared here.
            View.BindingContext = this;
            isDownload = true;

            // Dims the buy button to half opacity while it is disabled and restores full opacity
            // when it is enabled again.
            BuyImageButton.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "IsEnabled")
                {
                    if (BuyImageButton.IsEnabled == true)
                    {
                        BuyImageButton.Opacity = 1;
                    }
                    else
                    {
                        BuyImageButton.Opacity = 0.5;
                    }
                }
            };

            // Reloads the download icon when the system theme changes, because each icon has a
            // separate light and dark image; only isDownloaded decides which of the two icons is
            // used.
            Application.Current.RequestedThemeChanged += (s, a) =>
            {
                if (isDownloaded)
                {
                    DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                }
                else
                {
                    DownloadImgBtnSource = Xamarin.Forms.ImageSource.FromResource("NorveLix.Resources.Images." + (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                }
            };

            TapPlayGestureRecognizer.Tapped += async (s, e) =>
            {
                // Taps are ignored while the sample button is visible, so a card showing the
                // sample option does not open the full player from a tap.
                if (!SampleImgBtn.IsVisible)
                {
                    // Constants.GestureTap is shared static state; while it is set, taps and play
                    // presses return at once, and setting it before raising the event lets only
                    // the first of several quick presses through.
                    if (Constants.GestureTap)
                    {
                        return;
                    }
                    Constants.GestureTap = true;
                    if (LectureObj == null)
                    {
                        return;
                    }
                    OnSelectCardItem(this, new MyCardEventArgs(LectureObj, CardSelectionType.AudioPlayer));
                }
            };


            // Same gate as the tap handler, but asks the listener to open the player and start
            // playback immediately.
            PlayBtnClickedCommand = new Command((parameter) =>
            {
                if (Constants.GestureTap)
                {
                    return;
                }
                Constants.GestureTap = true;
                if (LectureObj == null)
                {
                    return;
                }
                OnSelectCardItem(this, new MyCardEventArgs(LectureObj, CardSelectionType.AudioPlayerAutoplay));
            });

            // Sample playback skips the GestureTap gate and only needs a bound lecture.
            SamplePlayBtnClickedCommand = new Command((parameter) =>
            {
                if (LectureObj == null)
                {
                    return;
                }
                OnSelectCardItem(this, new MyCardEventArgs(LectureObj, CardSelectionType.SamplePlayer));
            });

            // Starts an in-app purchase only while the buy button is enabled, so a disabled button
            // bound to this command does nothing.
            BuyBtnClickedCommand = new Command(async (parameter) =>
            {
                if (BuyImageButton.IsEnabled == true)
                {
                    try
                    {
                        // Free lectures and lectures without a product id are not purchased; the
                        // product id must also be a key in the store's product map, which resolves
                        // it to the value passed to PurchaseProduct.
                        if (!LectureObj.IsFreeContent && LectureObj.ProductId != null)
                        {
                            if (App.AppPurchaseCtrl.Products.InAppProductIdentifier.Count > 0)
                            {
                                if (App.AppPurchaseCtrl.Products.InAppProductIdentifier.ContainsKey(LectureObj.ProductId))
                                {
                                    // The loading page covers the screen while the store purchase
                                    // runs; the outcome arrives later through the purchase-status
                                    // message handled at the end of the constructor.
                                    await Utility.ShowLoadingPage();
                                    await App.AppPurchaseCtrl.PurchaseProduct(App.AppPurchaseCtrl.Products.InAppProductIdentifier[LectureObj.ProductId], LectureObj.LectureId);
                                    await Utility.HideLoadingPage();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the purchase steps is reported to the user with a generic
                        // short alert.
                        await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    }
                }
            });

            // The overflow, more-information and cancel-download commands share one pattern: no
            // lecture means nothing happens, and a lecture id of 0 is routed into the catch block
            // so the user sees an alert and the error is logged.
            OverFlowMenuCommand = new Command(async (parameter) =>
            {
                try
                {
                    if (LectureObj == null)
                    {
                        return;
                    }
                    //Check LectureId
                    if (LectureObj.LectureId == 0)
                    {
                        // Throwing here reuses the catch block below for both the alert and the
                        // analytics log instead of handling the zero id separately.
                        throw new Exception(AppResource.SystemSomethingWrongMessage);
                    }
                    OnSelectCardItem(this, new MyCardEventArgs(LectureObj, CardSelectionType.Overflow));
                }
                catch (Exception e)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    e.AnalyticsLogError("Error while executing Card View Overflow command.");
                }
            });

            // Asks the listener to show the lecture's detail information.
            MoreInformationCommand = new Command(async (parameter) =>
            {
                try
                {
                    if (LectureObj == null)
                    {
                        return;
                    }
                    //Check LectureId
                    if (LectureObj.LectureId == 0)
                    {
                        throw new Exception(AppResource.SystemSomethingWrongMessage);
                    }
                    OnSelectCardItem(this, new MyCardEventArgs(LectureObj, CardSelectionType.MoreInformation));
                }
                catch (Exception e)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    e.AnalyticsLogError("Error while executing Card View More Information command.");
                }
            });
            // Saving to the library is handled inside this cell by SaveToLibrary rather than
            // through OnSelectCardItem.
            AddToLibraryCommand = new Command(async (parameter) =>
            {
                await SaveToLibrary();
            });

            // Bound to the download ring, so tapping the ring during a download asks the listener
            // to cancel it.
            CircilarProgressViewClickedCommand = new Command(async (parameter) =>
            {
                try
                {
                    if (LectureObj == null)
                    {
                        return;
                    }

                    //Check LectureId
                    if (LectureObj.LectureId == 0)
                    {
                        throw new Exception(AppResource.SystemSomethingWrongMessage);
                    }
                    OnSelectCardItem(this, new MyCardEventArgs(LectureObj, CardSelectionType.DownloadCancel));
                }
                catch (Exception e)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    e.AnalyticsLogError("Error while executing Card View circular progress command.");
                }
            });

            // Requests a download only when the lecture is not already downloaded; tapping the
            // downloaded icon does nothing.
            DownloadCellCommand = new Command((parameter) =>
            {
                if (LectureObj == null)
                {
                    return;
                }

                if (isDownloaded == true)
                {
                    return;
                }
                else
                {
                    OnSelectCardItem(this, new MyCardEventArgs(LectureObj, CardSelectionType.Download));
                }
            });

            // The selection checkbox image is set directly instead of through binding; it follows
            // the lecture's isSelected flag, and the light or dark image is chosen by the current
            // theme.
            MessagingCenter.Subscribe<NewLibrary, long>(this, Constants.kSelectionChangedCardView, (sender, arg) =>
            {
                try
                {
                    if (LectureObj != null)
                    {
                        // Only the card whose lecture id matches the message argument reacts,
                        // because every card subscribes to the same key.
                        if (LectureObj.LectureId == arg)
                        {
                            if (LectureObj.isSelected)
                            {
                                imgSelection.Source = Xamarin.Forms.ImageSource.FromResource("NorveLix.Resources.Images." + (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light ? "CheckboxOn.png" : "CheckboxOnDark.png"), typeof(CardView).GetTypeInfo().Assembly);
                            }
                            else
                            {
                                imgSelection.Source = Xamarin.Forms.ImageSource.FromResource("NorveLix.Resources.Images." + (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light ? "CheckboxOff.png" : "CheckboxOffDark.png"), typeof(CardView).GetTypeInfo().Assembly);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while starting Card View lecture download message.");
                }
            });

            // Download started: the ring becomes visible with progress 0 and the download icon is
            // hidden until the download ends.
            MessagingCenter.Subscribe<LibraryViewModel, long>(this, Constants.kLectureStartLectureDownloadIdentifier, (sender, arg) =>
            {
                try
                {
                    if (LectureObj != null && LectureObj.LectureId == arg)
                    {
                        isDownloading = true;
                        isDownloaded = false;
                        isDownloadProgressViewVIsible = true;
                        DownloadCircleProgressViewProgress = 0;
                        isDownloadImgBtnVIsible = false;
                    }
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while starting Card View lecture download message.");
                }
            });

            // Download cancelled: the ring is hidden and reset to 0, and the not-downloaded icon
            // returns.
            MessagingCenter.Subscribe<LibraryViewModel, long>(this, Constants.kLectureCancelDownloadIdentifier, (sender, arg) =>
            {
                try
                {
                    if (LectureObj != null && LectureObj.LectureId == arg)
                    {
                        isDownloadProgressViewVIsible = false;
                        DownloadCircleProgressViewProgress = 0;
                        isDownloadImgBtnVIsible = true;
                        isDownloading = false;
                        isDownloaded = false;
                        DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);

                    }
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while cancelling Card View lecture download message.");
                }
            });

            // Download failed: same reset as a cancel except the ring's progress keeps its last
            // value, which is only seen again after the next start message sets it back to 0.
            MessagingCenter.Subscribe<LibraryViewModel, long>(this, Constants.kLectureExceptionWhileDownloadIdentifier, (sender, arg) =>
            {
                try
                {
                    if (LectureObj != null && LectureObj.LectureId == arg)
                    {
                        isDownloadProgressViewVIsible = false;
                        isDownloadImgBtnVIsible = true;
                        isDownloading = false;
                        isDownloaded = false;
                        DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                    }
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while hadling Card View lecture download exception message.");
                }
            });

            // Download completed: switches to the downloaded icon, after which DownloadCellCommand
            // ignores further presses.
            MessagingCenter.Subscribe<LibraryViewModel, long>(this, Constants.kLectureDownloadCompletedIdentifier, (sender, arg) =>
            {
                try
                {
                    if (LectureObj != null && LectureObj.LectureId == arg)
                    {
                        isDownloading = false;
                        isDownloaded = true;
                        DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                        isDownloadProgressViewVIsible = false;
                        isDownloadImgBtnVIsible = true;
                    }
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while hadling  Card View lecture download completion message.");
                }
            });

            // The progress message carries a two-item list, the lecture id as a long and the
            // progress as an int; any other shape or types are ignored.
            MessagingCenter.Subscribe<LibraryViewModel, List<object>>(this, Constants.kLectureDownloadProgressIdentifier, (sender, arg) =>
            {
                // Progress updates are posted to the main thread before they change the bound
                // progress value.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // Example: [42L, 37] sets the ring of the card showing lecture 42 to 37,
                        // while [42L, 37L] or [42, 37] fail the type checks and change nothing.
                        if (LectureObj != null && arg != null && arg.Count == 2 && arg[0] is long && arg[1] is int && LectureObj.LectureId == (long)arg[0])
                        {
                            DownloadCircleProgressViewProgress = (int)arg[1];
                        }
                    }
                    catch (Exception e)
                    {
                        e.AnalyticsLogError("Error while hadling Card View lecture download progress indicator message.");
                    }
                });
            });

            // This message carries no lecture id, so every subscribed card switches to the owned
            // layout: buy, add, pending and sample buttons hidden, play button and download area
            // shown.
            MessagingCenter.Subscribe<LibraryViewModel>(this, Constants.kAddToPlaylistIdentifier, (sender) =>
            {
                try
                {
                    BuyImageButton.IsVisible = false;
                    ADDImageButton.IsVisible = false;
                    PlayImageButton.IsVisible = true;
                    PendingImageButton.IsVisible = false;
                    DownloadImgBtnGrid.IsVisible = true;
                    SampleImgBtn.IsVisible = false;
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while hadling Card View add to playlist message.");
                }
            });

            // Progress sent by the audio player is applied only to the card showing the same
            // lecture.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, LibraryForSP>(this, Constants.kUpdateProgress, (sender, arg) =>
            {
                try
                {
                    if (arg != null && LectureObj != null && LectureObj.LectureId == arg.LectureId)
                    {
                        UpdateProgress(arg);
                    }
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while hadling Card View udpate progress message.");
                }
            });
            // The purchase status of this card's lecture lays the card out again (pending, bought, or buyable).
            MessagingCenter.Subscribe<object, PurchaseStatus>(this, Constants.kProductPurchasedStatus, (sender, arg) => MainThread.BeginInvokeOnMainThread(() =>
            {
                if (LectureObj != null && LectureObj.LectureId == arg.LectureId)
                {
                    // Maps the purchase status to a stored state: started gives Purchasing,
                    // Completed gives Purchased, and every other status gives Failed.
                    LectureObj.PurchaseState = (int)(arg.status == PurchaseStatusType.started ? InAppPurchaseState.Purchasing : arg.status == PurchaseStatusType.Completed ? InAppPurchaseState.Purchased : InAppPurchaseState.Failed);
                    // Calling OnBindingContextChanged directly re-runs the cell's binding-context
                    // logic, so the layout is rebuilt from the updated purchase state.
                    OnBindingContextChanged();
                }
            }));
        }

        /// <summary>
        /// Shows the bound lecture's download state from its local record: the ring while it
        /// downloads, else the downloaded or not-downloaded icon.
        /// </summary>
        private async void DownloadAudioStatus()
        {
            // With no bound lecture the record stays null, so both flags below become false and
            // the not-downloaded icon is shown.
            var record = LectureObj == null ? null : await App.Database.GetLectureAsyncById(LectureObj.LectureId);
            // Comparing with true turns a missing record or a missing flag into false.
            isDownloading = record?.isDownloading == true;
            isDownloaded = record?.isDownloaded == true;
            // The ring and the download icon are mutually exclusive: while downloading only the
            // ring shows, otherwise only the icon.
            isDownloadProgressViewVIsible = isDownloading;
            isDownloadImgBtnVIsible = !isDownloading;
            // Example: a downloaded lecture under the dark theme loads DownloadedOnDark.png, while
            // a lecture that is not downloaded under the light theme loads DownloadOffX.png.
            DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (isDownloaded
                ? (Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png")
                : (Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png")), typeof(CardView).GetTypeInfo().Assembly);
        }
    }
}
