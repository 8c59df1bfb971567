/*
 * Backs one lecture card in the library list and tracks download state for the lecture in
 * LectureObj. Its commands read the lecture from the tapped CardView's binding context. They pass
 * its id to OverflowCommand, DownloadingCommand or DownloadCancelCommand, which the owner assigns.
 * Download progress comes back as MessagingCenter messages from NewLibraryViewModel carrying a
 * lecture id. Each handler ignores messages meant for other cards. The download icon depends on
 * both isDownloaded and the current app theme.
 */
using ApiSDK.MyLibrary;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.ViewModels.Library;
using NorveLix.Views.Cells;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    public class CardViewViewModel :BaseViewModel
    {
        /// <summary>
        /// Must be set before any download message arrives, because every handler compares against
        /// its LectureId.
        /// </summary>
        private LibraryForSP lectureObj;
        private bool isdownloadprogressviewvIsible;
        private bool isdownloadimgbtnvisible;
        private double downloadcircleprogressviewprogress;
        private ImageSource downloadimgbtnsource;
        private bool isdownloading;
        private bool isdownloaded;
        private bool isdownload;

        public ICommand OverFlowMenuCommand { get; protected set; }
        public ICommand PlayBtnClickedCommand { get; protected set; }
        public ICommand DownloadCommand { get; protected set; }
        public ICommand CircilarProgressViewClickedCommand { get; protected set; }

        // to Track Download
        public ICommand OverflowCommand { get; set; }
        public ICommand DownloadingCommand { get; set; }
        public ICommand DownloadCancelCommand { get; set; }

        public LibraryForSP LectureObj
        {
            get { return lectureObj; }
            set { lectureObj = value; OnPropertyChanged("LectureObj"); }
        }
        public bool isDownloadProgressViewVIsible
        {
            get { return isdownloadprogressviewvIsible; }
            set { isdownloadprogressviewvIsible = value; OnPropertyChanged("isDownloadProgressViewVIsible"); }
        }
        public bool isDownloadImgBtnVIsible
        {
            get { return isdownloadimgbtnvisible; }
            set { isdownloadimgbtnvisible = value; OnPropertyChanged("isDownloadImgBtnVIsible"); }
        }
        public double DownloadCircleProgressViewProgress
        {
            get { return downloadcircleprogressviewprogress; }
            set { downloadcircleprogressviewprogress = value; OnPropertyChanged("DownloadCircleProgressViewProgress"); }
        }
        public ImageSource DownloadImgBtnSource
        {
            get { return downloadimgbtnsource; }
            set { downloadimgbtnsource = value; OnPropertyChanged("DownloadImgBtnSource"); }
        }
        public bool isDownloading
        {
            get { return isdownloading; }
            set { isdownloading = value; OnPropertyChanged("isDownloading"); }
        }
        public bool isDownloaded
        {
            get { return isdownloaded; }
            set { isdownloaded = value; OnPropertyChanged("isDownloaded"); }
        }
        public bool isDownload
        {
            get { return isdownload; }
            set { isdownload = value; OnPropertyChanged("isDownload"); }
        }

        public CardViewViewModel()
        {

            // Set to true at construction; nothing else in this class reads or changes it.
            isDownload = true;
            // Picks the icon from the current theme. Light uses the light images, and any other
            // theme uses the dark ones. The downloaded or not-downloaded pair is chosen by
            // isDownloaded.
            Application.Current.RequestedThemeChanged += (s, a) =>
            {
                if (isDownloaded)
                    DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                else
                    DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);

            };

            PlayBtnClickedCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("//main/AudioPlayerPage", false);
            });

            OverFlowMenuCommand = new Command(async (parameter) =>
            {
                try
                {
                    // If the parameter is not a CardView or its binding context is not a
                    // LibraryForSP, the null result makes reading LectureId throw. That lands in
                    // the same catch as an id of 0.
                    int LectId = (((parameter as CardView)?.BindingContext as LibraryForSP)).LectureId;

                    // An id of 0 counts as no lecture. Throwing routes it to the generic alert and
                    // the analytics log.
                    if (LectId == 0)
                    {
                        throw new Exception("Something went wrong");
                    }

                    OverflowCommand.Execute(LectId);
                }
                catch (Exception ex)
                {
                    await Utils.Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    Utils.UtilityExtension.AnalyticsLogError(ex, "Error while cliking overflow command from cradview flow.");
                }
            });

            CircilarProgressViewClickedCommand = new Command(async (parameter) =>
            {
                try
                {
                    // Uses the same id extraction and error path as the overflow command, but
                    // forwards to the cancel command.
                    int LectId = (((parameter as CardView)?.BindingContext as LibraryForSP)).LectureId;

                    if (LectId == 0)
                    {
                        throw new Exception("Something went wrong");
                    }

                    DownloadCancelCommand.Execute(LectId);
                }
                catch (Exception ex)
                {
                    await Utils.Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    Utils.UtilityExtension.AnalyticsLogError(ex, "Error while cliking circularprogressview while downloading from cradview flow.");
                }
            });


            // Unlike the other two commands, a finished download, a missing lecture or an id of 0
            // is ignored here with no alert.
            DownloadCommand = new Command(async (parameter) =>
            {
                if (isDownloaded == true)
                    return;

                LibraryForSP Lecture = ((parameter as CardView)?.BindingContext as LibraryForSP);

                if (Lecture is null || Lecture.LectureId == 0)
                    return;

                int LectId = Lecture.LectureId;

                DownloadingCommand.Execute(LectId);

                return;
            });

            // A started download shows the progress view at 0 and hides the download button.
            MessagingCenter.Subscribe<NewLibraryViewModel, long>(this, Constants.kLectureStartLectureDownloadIdentifier, async (sender, arg) =>
            {
                if (LectureObj.LectureId == arg)
                {
                    isDownloading = true;
                    isDownloaded = false;
                    isDownloadProgressViewVIsible = true;
                    DownloadCircleProgressViewProgress = 0;
                    isDownloadImgBtnVIsible = false;
                }
            });

            // A cancel resets progress to 0 and brings back the not-downloaded icon for the
            // current theme.
            MessagingCenter.Subscribe<NewLibraryViewModel, long>(this, Constants.kLectureCancelDownloadIdentifier, async (sender, arg) =>
            {
                if (LectureObj.LectureId == arg)
                {
                    isDownloadProgressViewVIsible = false;
                    DownloadCircleProgressViewProgress = 0;
                    isDownloadImgBtnVIsible = true;
                    isDownloading = false;
                    isDownloaded = false;

                    DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                }
            });

            // Same reset as a cancel, except the progress value is left where it stopped.
            MessagingCenter.Subscribe<NewLibraryViewModel, long>(this, Constants.kLectureExceptionWhileDownloadIdentifier, async (sender, arg) =>
            {
                if (LectureObj.LectureId == arg)
                {
                    isDownloadProgressViewVIsible = false;
                    isDownloadImgBtnVIsible = true;
                    isDownloading = false;
                    isDownloaded = false;

                    DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                }
            });

            // On completion, the progress view is hidden and the button is shown again with the
            // downloaded icon.
            MessagingCenter.Subscribe<NewLibraryViewModel, long>(this, Constants.kLectureDownloadCompletedIdentifier, async (sender, arg) =>
            {
                if (LectureObj.LectureId == arg)
                {
                    isDownloading = false;
                    isDownloaded = true;
                    DownloadImgBtnSource = ImageSource.FromResource("NorveLix.Resources.Images." + (Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png"), typeof(CardViewViewModel).GetTypeInfo().Assembly);
                    isDownloadProgressViewVIsible = false;
                    isDownloadImgBtnVIsible = true;
                }
            });

            // The payload must be a two-item list of a boxed long id and a boxed int percentage.
            // For example, [42L, 37] sets progress to 37 on the card for lecture 42. Any other
            // shape or boxed type is dropped.
            MessagingCenter.Subscribe<NewLibraryViewModel, List<Object>>(this, Constants.kLectureDownloadProgressIdentifier, async (sender, arg) =>
            {
                if(arg != null && arg.Count == 2 && arg[0] is long && arg[1]is int && LectureObj.LectureId == (long)arg[0])
                {
                    DownloadCircleProgressViewProgress = (int)arg[1];
                }
            });
        }

        /// <summary>
        /// Removes all five MessagingCenter subscriptions that the constructor added.
        /// </summary>
        ~CardViewViewModel()
        {
            MessagingCenter.Unsubscribe<NewLibraryViewModel>(this, Constants.kLectureCancelDownloadIdentifier);
            MessagingCenter.Unsubscribe<NewLibraryViewModel>(this, Constants.kLectureExceptionWhileDownloadIdentifier);
            MessagingCenter.Unsubscribe<NewLibraryViewModel>(this, Constants.kLectureDownloadCompletedIdentifier);
            MessagingCenter.Unsubscribe<NewLibraryViewModel>(this, Constants.kLectureDownloadProgressIdentifier);
            MessagingCenter.Unsubscribe<NewLibraryViewModel>(this, Constants.kLectureStartLectureDownloadIdentifier);
        }
    }
}
