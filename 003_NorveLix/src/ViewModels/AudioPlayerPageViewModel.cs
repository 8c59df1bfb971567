/*
 * Runs the lecture audio player screen: plays a lecture from a downloaded file or a streamed URL
 * through CrossMediaManager, keeps the listening bookmark and status in step with the server API
 * and the local database, and loads, checks and submits the lecture's pre-test, post-test and
 * evaluation. InitPlay is the entry point once Lecture is set: it reads user claims, resets test
 * state, fetches the audio URL and tests, then hands off to playDownloadedAudioAsync or
 * PlayMusicAsync. MediaManager events feed IsPlaying, Position and the end-of-lecture handler, and
 * other screens follow through MessagingCenter and the mini player singleton.
 */
using NorveLix.Interfaces;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views.Player;
using ApiSDK.Accreditation;
using ApiSDK.MyLibrary;
using ApiSDK.MyLibrary.Overflowmenu;
using ApiSDK.Playlists.Models;
using MediaManager;
using MediaManager.Library;
using MediaManager.Media;
using MediaManager.Playback;
using MediaManager.Player;
using Plugin.Connectivity;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;
using SelectionMode = Syncfusion.ListView.XForms.SelectionMode;
using Microsoft.AppCenter.Analytics;
using Page = Xamarin.Forms.Page;
using Refit;
using UtilsUtility = ApiSDK.Utils1.Utility;

namespace NorveLix.ViewModels
{
    public class AudioPlayerPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Callback type for GetLectureDataByID; its bool argument is true when a Lecture is
        /// already set on this view model and false otherwise.
        /// </summary>
        public delegate void LectureCallBack(object sender, bool success);

        public ObservableCollection<LibraryForSP> playlistLectures = new ObservableCollection<LibraryForSP>();

        /// <summary>
        /// Lectures and LectureIdsList are read as parallel lists by PlayNextLecture and
        /// PlayPreviousLecture: the index of the current LectureId in LectureIdsList selects the
        /// neighbour in Lectures, so both must hold the same lectures in the same order. For
        /// example, with ids [7, 9, 4] and lecture 9 current, next loads Lectures[2] and previous
        /// loads Lectures[0].
        /// </summary>
        public ObservableCollection<LibraryForSP> Lectures = new ObservableCollection<LibraryForSP>();
        public List<int> LectureIdsList = new List<int>();

        /// <summary>
        /// Backing field for Lecture. InitPlay, the test loaders, the submit methods and the
        /// playback commands dereference it without a null check, so Lecture has to be set before
        /// any of them runs.
        /// </summary>
        private LibraryForSP lecture;

        /// <summary>
        /// Set by LoadTest after the pre-test, post-test and evaluation loads, so it records which
        /// lecture the loaded tests belong to. Each loader catches its own errors, so this is
        /// assigned even when one of those loads failed.
        /// </summary>
        public LibraryForSP lectureLoadedforTest;

        public LibraryForSP Lecture
        {
            get => lecture;
            // The setter assumes a non-null value and strips stray span tags from the four HTML
            // text fields (a text not loaded yet counts as empty).
            set
            {
                lecture = value;
                // Resetting LastBookMark makes UpdateBookmark treat the new lecture as not yet
                // bookmarked, so its first save waits for the position to reach
                // Constants.BookmarkInterval instead of comparing against the previous lecture's
                // position.
                LastBookMark = 0;
                // Lecture is announced before the four text properties are rebuilt below. The
                // pattern used on each field matches an opening or closing span tag with or
                // without attributes, and a self-closed span, and leaves every other tag: "<span
                // style=\"x\">Dose</span> <b>mg</b>" becomes "Dose <b>mg</b>". Each result goes
                // through its property setter, which raises its own change notice.
                OnPropertyChanged(nameof(Lecture));

                // replace span tags mistakenly added in the backend with empty string
                ObjectivesText = Regex.Replace(
                    input: lecture.LectureEducationObjectives ?? string.Empty,
                    pattern: @"</?span( [^>]*|/)?>",
                    replacement: string.Empty);
                DisclosuresText = Regex.Replace(
                    input: lecture.LectureDisclaimers ?? string.Empty,
                    pattern: @"</?span( [^>]*|/)?>",
                    replacement: string.Empty);
                SummaryText = Regex.Replace(
                    input: lecture.LectureSummary ?? string.Empty,
                    pattern: @"</?span( [^>]*|/)?>",
                    replacement: string.Empty);
                ReadingText = Regex.Replace(
                    input: lecture.LectureSuggestedReading ?? string.Empty,
                    pattern: @"</?span( [^>]*|/)?>",
                    replacement: string.Empty);
            }
        }

        public ImageButton playpauseimage { get; set; }

        /// <summary>
        /// Backing fields for the four lecture text properties. The Lecture setter fills them with
        /// span tags removed, and the getters may rewrite them in place when they are read.
        /// </summary>
        private string objectivesText;
        private string disclosuresText;
        private string summaryText;
        private string readingText;

        private string _postTestHeaderText;

        /// <summary>
        /// Public flags that PlayNextLecture and PlayPreviousLecture reset to false whenever the
        /// lecture changes; this class only ever clears them.
        /// </summary>
        public bool summary_scrolled;
        public bool objectives_scrolled;

        /// <summary>
        /// A 32-character hex GUID string ("N" format, no dashes) created once per view model
        /// instance. The UniqueID setter replaces it without raising a change notice.
        /// </summary>
        private string _uniqueId = Guid.NewGuid().ToString("N");

        private string _preTestHeaderText;

        private string _submitButtonText;

        /// <summary>
        /// False while InitPlay prepares a lecture, and set true only when playback setup finishes
        /// in PlayMusicAsync or playDownloadedAudioAsync.
        /// </summary>
        private bool accordianEnable;

        private double _evaluationAccordionOpacity;

        /// <summary>
        /// Starts true. LoadPostTest sets it false with opacity 0.5 for an expired lecture, and
        /// resetAttributes restores both values at the start of every InitPlay.
        /// </summary>
        private bool _evaluationAccordionEnable = true;

        private bool isPlaying;

        private bool isSamplePlaying;

        private bool showUpgradeMessage = false;

        /// <summary>
        /// Answer ids filled by recordCorrectAnswersInCurrentAttempt when a retake starts, and
        /// cleared by resetAttributes and setButtonsVisibility. The setter swaps the list without
        /// notifying bindings.
        /// </summary>
        public List<int> SelectedCorrectAnswersinCurrentAttempt
        {
            get => _selectedCorrectAnswersinCurrentAttempt;
            set
            {
                _selectedCorrectAnswersinCurrentAttempt = value;
            }
        }

        public string ObjectivesText
        {
            // When the AppManager flag checked here is set, the stored text is passed through
            // Utility.replaceADWithLC and written back into the field, so every read applies the
            // call again to text it already processed. The getter raises no change notice;
            // bindings see the result only when they read the property.
            get
            {
                if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
                {
                    objectivesText = Utility.replaceADWithLC(objectivesText);
                }
                return objectivesText;
            }
            set
            {
                objectivesText = value;
                OnPropertyChanged(nameof(ObjectivesText));
            }
        }

        public string DisclosuresText
        {
            // Same read-time rewrite as ObjectivesText, applied to the disclosures text.
            get
            {
                if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
                {
                    disclosuresText = Utility.replaceADWithLC(disclosuresText);
                }

                return disclosuresText;
            }
            set
            {
                disclosuresText = value;
                OnPropertyChanged(nameof(DisclosuresText));
            }
        }

        public string SummaryText
        {
            // Same read-time rewrite as ObjectivesText, applied to the summary text.
            get
            {
                if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
                {
                    summaryText = Utility.replaceADWithLC(summaryText);
                }
                return summaryText;
            }
            set
            {
                summaryText = value;
                OnPropertyChanged(nameof(SummaryText));
            }
        }

        public string ReadingText
        {
            // Same read-time rewrite as ObjectivesText, applied to the suggested reading text.
            get
            {
                if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
                {
                    readingText = Utility.replaceADWithLC(readingText);
                }
                return readingText;
            }
            set
            {
                readingText = value;
                OnPropertyChanged(nameof(ReadingText));
            }
        }

        public string PostTestHeaderText
        {
            get => _postTestHeaderText;
            set
            {
                _postTestHeaderText = value;
                OnPropertyChanged(nameof(PostTestHeaderText));
            }
        }

        public string UniqueID
        {
            get => _uniqueId;
            set => _uniqueId = value;
        }

        public string PreTestHeaderText
        {
            get => _preTestHeaderText;
            set
            {
                _preTestHeaderText = value;
                OnPropertyChanged(nameof(PreTestHeaderText));
            }
        }

        public string SubmitButtonText
        {
            get => _submitButtonText;
            set
            {
                _submitButtonText = value;
                OnPropertyChanged(nameof(SubmitButtonText));
            }
        }

        public bool AccordianEnable
        {
            get => accordianEnable;
            set
            {
                accordianEnable = value;
                OnPropertyChanged(nameof(AccordianEnable));
            }
        }

        public double EvaluationAccordionOpacity
        {
            get => _evaluationAccordionOpacity;
            set
            {
                _evaluationAccordionOpacity = value;
                OnPropertyChanged(nameof(EvaluationAccordionOpacity));
            }
        }

        public bool EvaluationAccordionEnable
        {
            get => _evaluationAccordionEnable;
            set
            {
                _evaluationAccordionEnable = value;
                OnPropertyChanged(nameof(EvaluationAccordionEnable));
            }
        }

      
        /// <summary>
        /// Set true when the full player is minimized or streaming starts, and false on the LogOut
        /// message. The ShouldIShowMiniPlayer subscribers reply with ShowMiniPlayer only while it
        /// is true. It raises no change notice.
        /// </summary>
        public bool IsMiniPlayerEnabled { get; set; }
        
        public bool IsPlaying
        {
            get => isPlaying;
            set
            {
                // Change notices go out for PlayIcon and PlaySampleIcon too, because both are
                // computed from the playing flags. An exception from a handler is logged and
                // swallowed, and isPlaying keeps the new value.
                try
                {
                    isPlaying = value;
                    OnPropertyChanged(nameof(IsPlaying));
                    OnPropertyChanged(nameof(PlayIcon));
                    OnPropertyChanged(nameof(PlaySampleIcon));
                }
                catch (Exception e)
                {
                    e.AnalyticsLogError("Error while setting/updating image drawables to the views");
                }
            }
        }

        public bool IsSamplePlaying
        {
            get => isSamplePlaying;
            set
            {
                // Only PlaySampleIcon is raised along with this property; PlayIcon depends on
                // isPlaying alone.
                isSamplePlaying = value;
                OnPropertyChanged(nameof(IsSamplePlaying));
                OnPropertyChanged(nameof(PlaySampleIcon));
            }
        }

        public bool ShowUpgradeMessage
        {
            get => showUpgradeMessage;
            set
            {
                showUpgradeMessage = value;
                OnPropertyChanged(nameof(ShowUpgradeMessage));
            }
        }

        /// <summary>
        /// Speed, LectureCredits and LectureName raise a change notice only when the value differs.
        /// Speed holds the label cycled by PlayBackSpeed, and updatePlaySpeed maps the same labels
        /// back onto the player.
        /// </summary>
        public string Speed
        {
            get => speed;
            protected set
            {
                if (speed != value)
                {
                    speed = value;
                    OnPropertyChanged(nameof(Speed));
                }
            }
        }

        public string LectureCredits
        {
            get => lectureCredits;
            // SetLectureCredits writes the backing field to the raw value before it calls this
            // setter with the formatted text, so the comparison here is against that raw string,
            // not against the last displayed text.
            protected set
            {
                if (lectureCredits != value)
                {
                    lectureCredits = value;
                    OnPropertyChanged(nameof(LectureCredits));
                }
            }
        }

        public string LectureName
        {
            get => lectureName;
            protected set
            {
                if (lectureName != value)
                {
                    lectureName = value;
                    OnPropertyChanged(nameof(LectureName));
                }
            }
        }

        /// <summary>
        /// Both icons are embedded resources read from this class's assembly. A new ImageSource is
        /// built on every read, which happens each time IsPlaying raises its notice.
        /// </summary>
        public ImageSource PlayIcon => isPlaying ? ImageSource.FromResource("NorveLix.Resources.Images.CourseFlowPauseButtonExpanded.png", typeof(AudioPlayerPageViewModel).GetTypeInfo().Assembly) : 
            ImageSource.FromResource("NorveLix.Resources.Images.CourseFlowPlayButtonExpanded.png", typeof(AudioPlayerPageViewModel).GetTypeInfo().Assembly);

        /// <summary>
        /// File names for the platform image loader. The choice follows isSamplePlaying, which
        /// IsPlaying and IsSamplePlaying both announce.
        /// </summary>
        public string PlaySampleIcon => isSamplePlaying ? "Pause_Icon.png" : "Play_Icon.png";

        /// <summary>
        /// Starts at "1x". PlayMusicAsync and playDownloadedAudioAsync reset it to "1x" for every
        /// new lecture before updatePlaySpeed applies it to the player.
        /// </summary>
        private string speed = "1x";
        private string lectureCredits = " ";
        private string lectureName = "";

        /// <summary>
        /// Bound by the player view and assigned once in the constructor. PlayAudio toggles the
        /// main lecture through PauseSampleAudio, and PlaySampleAudio toggles a sample through
        /// PlayPauseSampleAudio.
        /// </summary>
        public ICommand MinimizeAudioPlayer { get; protected set; }
        public ICommand PlayAudio { get; protected set; }
        public ICommand PlaySampleAudio { get; protected set; }
        public ICommand CloseSample { get; protected set; }
        public ICommand Forward { get; protected set; }
        public ICommand Rewind { get; protected set; }
        public ICommand PlayNext { get; protected set; }
        public ICommand PlayPrevious { get; protected set; }
        public ICommand PlaySpeed { get; protected set; }
        public ICommand SubmitPreTest { get; set; }
        /// <summary>
        /// SubmitPostTest and SavePostTest are typed as Command so the IsPostTestValid and
        /// IsPostSaveValid setters can call ChangeCanExecute on them.
        /// </summary>
        public Command SubmitPostTest { get; set; }
        public ICommand RetakePostTest { get; set; }
        public Command SavePostTest { get; set; }
        public ICommand SubmitEvaluation { get; set; }

        public ICommand LinkClickCommand
        {
            get
            {
                // A new Command is built on every read. It opens one of two fixed web pages with
                // the system launcher, chosen by the same AppManager flag the text getters check.
                Command LinkClickCommand = new Command(async () => await Launcher.OpenAsync(new Uri(AppManager.Instance.IsPrisaNexClinicalPulseApp ? "https://pulse.example/" : "https://www.membership.example/")));

                return LinkClickCommand;
            }
        }

        public AccreditationTestDto PreTest
        {
            get => _preTest;
            set
            {
                _preTest = value;
                OnPropertyChanged(nameof(PreTest));
            }
        }

        public AccreditationTestDto PostTest
        {
            get => _postTest;
            set
            {
                _postTest = value;
                OnPropertyChanged(nameof(PostTest));
            }
        }

        public TestEvaluation TestEvaluation
        {
            get => _testEvaluation;
            set
            {
                _testEvaluation = value;
                OnPropertyChanged(nameof(TestEvaluation));
            }
        }

        /// <summary>
        /// Mirrors the server's AllowSubmit for the loaded pre-test. It is false for an expired
        /// lecture and when no pre-test came back.
        /// </summary>
        public bool IsPreTestSubmitAllowed
        {
            get => isPreTestSubmitAllowed;
            set
            {
                isPreTestSubmitAllowed = value;
                OnPropertyChanged(nameof(IsPreTestSubmitAllowed));
            }
        }

        public bool IsPostTestSubmitAllowed
        {
            get => isPostTestSubmitAllowed;
            set
            {
                isPostTestSubmitAllowed = value;
                OnPropertyChanged(nameof(IsPostTestSubmitAllowed));
            }
        }

        public bool IsPostTestSaveButtonVisible
        {
            get => isPostTestSaveButtonVisible;
            set
            {
                isPostTestSaveButtonVisible = value;
                OnPropertyChanged(nameof(IsPostTestSaveButtonVisible));
            }
        }

        public bool IsPostTestSubmitButtonVisible
        {
            get => isPostTestSubmitButtonVisible;
            set
            {
                isPostTestSubmitButtonVisible = value;
                OnPropertyChanged(nameof(IsPostTestSubmitButtonVisible));
            }
        }

        public bool IsPostTestRetakeButtonVisible
        {
            get => isPostTestRetakeButtonVisible;
            set
            {
                isPostTestRetakeButtonVisible = value;
                OnPropertyChanged(nameof(IsPostTestRetakeButtonVisible));
            }
        }

        /// <summary>
        /// True from the start of a retake until the next successful post-test load or reset.
        /// setButtonsVisibility and resetAttributes clear it.
        /// </summary>
        public bool IsPostTestRetakeCommandExecuted
        {
            get => isPostTestRetakeCommandExecuted;
            set
            {
                isPostTestRetakeCommandExecuted = value;
                OnPropertyChanged(nameof(IsPostTestRetakeCommandExecuted));
            }
        }

        /// <summary>
        /// Set to Multiple by resetAttributes, setButtonsVisibility and the retake path. No code in
        /// this class picks another mode.
        /// </summary>
        public SelectionMode PostTestSelectionMode
        {
            get => postTestSelectionMode;
            set
            {
                postTestSelectionMode = value;
                OnPropertyChanged(nameof(PostTestSelectionMode));
            }
        }

        /// <summary>
        /// Attempt id sent with every save and submit. LoadPostTest keeps the server's AttemptId
        /// only for an unsubmitted test, and sets 0 for a submitted test or a failed request.
        /// </summary>
        public int PostTestAttemptId
        {
            get => postTestAttemptId;
            set
            {
                postTestAttemptId = value;
                OnPropertyChanged(nameof(PostTestAttemptId));
            }
        }

        public bool IsEvaluationHeaderVisible
        {
            get => isEvaluationHeaderVisible;
            set
            {
                isEvaluationHeaderVisible = value;
                OnPropertyChanged(nameof(IsEvaluationHeaderVisible));
            }
        }

        public bool IsEvaluationFooterVisible
        {
            get => isEvaluationFooterVisible;
            set
            {
                isEvaluationFooterVisible = value;
                OnPropertyChanged(nameof(IsEvaluationFooterVisible));
            }
        }

        public bool EvaluationThankyouVisible
        {
            get => evaluationThankyouVisible;
            set
            {
                evaluationThankyouVisible = value;
                OnPropertyChanged(nameof(EvaluationThankyouVisible));
            }
        }

        public bool IsCRNAHeaderVisible
        {
            get => isCRNAHeaderVisible;
            set
            {
                isCRNAHeaderVisible = value;
                OnPropertyChanged(nameof(IsCRNAHeaderVisible));
            }
        }

        public bool IsCRNAUser
        {
            get => isCRNAUser;
            set
            {
                isCRNAUser = value;
                OnPropertyChanged(nameof(IsCRNAUser));
            }
        }

        public string FullName
        {
            get => fullName;
            set
            {
                fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        public bool TestScrollEnable
        {
            get => testScrollEnable;
            set
            {
                testScrollEnable = value;
                OnPropertyChanged(nameof(TestScrollEnable));
            }
        }

        public string CrnaId
        {
            get => crnaId;
            set
            {
                crnaId = value;
                OnPropertyChanged(nameof(CrnaId));
            }
        }

        public DownloadLectureAudio AudioUrlResponse
        {
            get => audioUrlResponse;
            set
            {
                audioUrlResponse = value;
                OnPropertyChanged(nameof(AudioUrlResponse));
            }
        }

        public bool IsSampleAudio
        {
            get => isSampleAudio;
            set
            {
                isSampleAudio = value;
                OnPropertyChanged(nameof(IsSampleAudio));
            }
        }

        public string CRNALectureEvaluationHeaderMessage
        {
            get => _cRNALectureEvaluationHeaderMessage;
            set
            {
                _cRNALectureEvaluationHeaderMessage = value;
                OnPropertyChanged(nameof(CRNALectureEvaluationHeaderMessage));
            }
        }

        /// <summary>
        /// Nullable because it comes from response?.Content?.Submitted. It is null when the
        /// post-test reply has no content.
        /// </summary>
        public bool? IsPostTestSubmitted
        {
            get => isPostTestSubmitted;
            set
            {
                isPostTestSubmitted = value;
                OnPropertyChanged(nameof(IsPostTestSubmitted));
            }
        }

       

        public bool IsPostTestValid
        {
            get => isPostTestValid;
            set
            {
                // The field is written first so SubmitCanExecute already reads the new value when
                // ChangeCanExecute runs. That call is posted to the main thread from a pool task
                // and not awaited, so the command's enabled state updates shortly after the setter
                // returns. SubmitPostTest has to be assigned before this setter runs, which the
                // constructor does.
                isPostTestValid = value;
                try
                {
                    Task.Run(async () =>
                    {
                        await Device.InvokeOnMainThreadAsync(() => 
                        {
                            SubmitPostTest.ChangeCanExecute();
                        }).ConfigureAwait(false);
                    }).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    throw;
                }
                OnPropertyChanged(nameof(IsPostTestValid));
            }
        }

        

        public bool IsPostSaveValid
        {
            get => _isPostSaveValid;
            set
            {
                // Same deferred ChangeCanExecute pattern as IsPostTestValid, here for SavePostTest
                // and SaveCanExecute.
                _isPostSaveValid = value;
                try
                {
                    Task.Run(async () =>
                    {
                        await Device.InvokeOnMainThreadAsync(() => 
                        {
                            SavePostTest.ChangeCanExecute();
                        }).ConfigureAwait(false);
                    }).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    throw;
                }
                OnPropertyChanged(nameof(IsPostSaveValid));
            }
        }

        /// <summary>
        /// Lecture length in playback time. PlayForward uses it to bound a skip and it sets
        /// Maximum. It comes from LectureLength, or is fixed at 90 seconds for a sample.
        /// </summary>
        public TimeSpan Duration
        {
            get => duration;
            set
            {
                duration = value;
                OnPropertyChanged(nameof(Duration));
            }
        }

        /// <summary>
        /// Updated from the player whenever MediaManager reports a PreviousPosition change. The
        /// playback setup methods write the field directly after seeking, without a notice.
        /// </summary>
        public TimeSpan Position
        {
            get => position;
            set
            {
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        public bool IsPreTestValid
        {
            get => isPretestValid;
            set
            {
                isPretestValid = value;
                OnPropertyChanged(nameof(IsPreTestValid));
            }
        }

        public double Maximum
        {
            get => maximum;
            set
            {
                // Values of zero or less are ignored, so the slider keeps its previous maximum
                // (initially 1) when a lecture reports a length of 0. A LectureLength of 1800
                // makes it 1800.
                if (value <= 0) return;
                maximum = value;
                OnPropertyChanged(nameof(Maximum));
            }
        }

        /// <summary>
        /// Position in seconds of the last bookmark UpdateBookmark persisted for the current
        /// lecture. The Lecture setter resets it to 0.
        /// </summary>
        public double LastBookMark { get; set; }
      
        List<int> _selectedCorrectAnswersinCurrentAttempt = new List<int>();

        private string crnaId;

        private DownloadLectureAudio audioUrlResponse;

        private bool isSampleAudio;

        private string _cRNALectureEvaluationHeaderMessage;

        private bool? isPostTestSubmitted = false;

        private bool isPostTestValid = false;

        private bool _isPostSaveValid = false;

        private bool isPretestValid = false;

        private TimeSpan duration = TimeSpan.Zero;

        private TimeSpan position = TimeSpan.Zero;

        private double maximum = 1;

        /// <summary>
        /// Gate for PlayNextLecture. It is cleared as soon as a move to the next lecture begins and
        /// set again once playback setup finishes or the offline file is found missing, so repeated
        /// taps while loading are ignored.
        /// </summary>
        private bool enableNextLecture;

        public AudioPlayerPageViewModel()
        {
            // Minimizing hands the playing state to the mini player singleton and tells listeners
            // to show it. On iOS the full player is hidden through the AudioPlayerInterface
            // dependency service and the modal pop is skipped. On other platforms the modal page
            // is popped without animation.
            MinimizeAudioPlayer = new Command(async (parameter) => 
            {
                IsMiniPlayerEnabled = true;
                MessagingCenter.Send<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", true);
                if (IsPlaying)
                    MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = true;
                else
                    MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = false;

                if (Device.RuntimePlatform == Device.iOS) {
                    DependencyService.Get<AudioPlayerInterface>().HideLoadingPage();
                    return;
                }

                await Shell.Current.Navigation.PopModalAsync(false);
            });

            if (IsMiniPlayerEnabled)
            {
                MessagingCenter.Send<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", true);
            }

            // These handlers attach to the shared CrossMediaManager.Current, so every constructed
            // view model receives finish, state and position events from the one player.
            CrossMediaManager.Current.MediaItemFinished += Current_MediaItemFinished;

            
            // PlayAudio controls the main lecture despite the method's name: PauseSampleAudio
            // pauses and bookmarks, restarts a finished lecture on iOS, or resumes.
            PlayAudio = new Command(() =>
            {
                PauseSampleAudio();
            });

            PlaySampleAudio = new Command(() =>
            {
                PlayPauseSampleAudio();
            });

            Forward = new Command(async () =>
            {
                await PlayForward();
            });
            Rewind = new Command(async () =>
            {
                await PlayRewind();
            }); 
            PlaySpeed = new Command(() =>
            {
                PlayBackSpeed();
            });
            PlayNext = new Command(async () =>
            {
                await PlayNextLecture();
            });
            PlayPrevious = new Command(async () =>
            {
                await PlayPreviousLecture();
            });
            CloseSample = new Command(() =>
            {
                CloseSampleAudio();
            });
            SubmitPreTest = new Command(async () =>
            {
                await SubmitPreTestAnswers();
            });

            // The second argument makes the command's CanExecute read IsPostTestValid. The setter
            // of that property triggers the re-query.
            SubmitPostTest = new Command(async () =>
            {
                await SubmitPostTestAnswers();
            }, SubmitCanExecute);

            // A retake makes no server write first. ResetUIForRetakePostTest rebuilds the answer
            // state locally from a fresh fetch of the post-test.
            RetakePostTest = new Command(async () =>
            {
                ResetUIForRetakePostTest();
            });

            SavePostTest = new Command(async () =>
            {
                await SavePostTestAnswers();
            }, SaveCanExecute);
            // The evaluation submit runs inside RunIsBusyTaskAsync, unlike the test commands,
            // which call their methods directly.
            SubmitEvaluation = new Command(async () =>
            {
                await RunIsBusyTaskAsync(async () =>
                {
                    await SubmitTestEvaluation();
                });
            });

            setUpSubscribers();

            CrossMediaManager.Current.StateChanged += Current_StateChanged;
            // MediaManager reports position updates under the property name PreviousPosition. On
            // each one the current player position is copied into Position for the slider binding.
            CrossMediaManager.Current.PropertyChanged += delegate (object s, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "PreviousPosition")
                {
                    Position = CrossMediaManager.Current.Position;
                }
            };
        }

        private bool SubmitCanExecute() => IsPostTestValid; 

        private bool SaveCanExecute() => IsPostSaveValid;

        public async Task InitPlay(bool isSample = false)
        {
            try
            {
                // Awaited first because every step below reads the lecture's fields.
                await Lecture.LoadLibraryProperties();

                // The credits shown are "0" when either expiration date says the lecture has
                // expired. Otherwise the CRNA or the general credit string is used, depending on
                // UserAttributes. The variable holds that credit string, and SetLectureCredits
                // formats it.
                var lengthInSeconds = Utility.CheckIfLectureExpired(Lecture.LectureExpirationDateCrna, Lecture.LectureExpirationDate) == true ?
                     "0" : UserAttributes.Instance.IsCRNAUser == true ? Lecture.LectureCreditsCrna : Lecture.LectureCredits;

                SetLectureCredits(lengthInSeconds);
                SetLectureName(Lecture.LectureName);

                // The ProfDesign claim sets IsCRNAUser, which later chooses the CRNA header, the
                // submit button text and the evaluation rule. UserAttributes.Instance.IsCRNAUser
                // is a separate flag that other branches consult.
                if (await Utility.GetClaimValue("ProfDesign") == "CRNA")
                {
                    IsCRNAUser = true;
                }
                else
                {
                    IsCRNAUser = false;
                }
                // The reset has to run before the tests load, so the previous lecture's retake,
                // validity and upgrade state is cleared first.
                resetAttributes();

                string Name = await Utility.GetClaimValue("FullName");
                string Salutation = await Utility.GetClaimValue("Salutation");
                string CrnaId = await Utility.GetClaimValue("CrnaId");
                // String concatenation treats a null claim as empty, so a missing claim leaves an
                // empty part in the name or id text rather than throwing.
                this.FullName = Salutation + " " + Name;
                this.CrnaId = "AANA ID: " + CrnaId;
                this.CRNALectureEvaluationHeaderMessage = AppResource.CRNALectureEvaluationHeaderMessage;

                AccordianEnable = false;

                MessagingCenter.Send<AudioPlayerPageViewModel, string>(this, "update mini player lecture name", Lecture.LectureName);

                // Offline, the lecture can only come from a downloaded file, so no audio URL or
                // test is fetched.
                if (!InternetConnectivity.Instance.IsConnected)
                {
                    await playDownloadedAudioAsync();
                }
                else
                {
                    this.IsSampleAudio = isSample;

                    // A sample fetches only the sample URL and skips the tests. A full lecture
                    // also loads the pre-test, post-test and evaluation before playback starts.
                    if (isSample)
                    {
                        AudioUrlResponse = await _mobileApi.GetSampleDownloadLectureAudio(Lecture.LectureId);
                    }
                    else
                    {
                        AudioUrlResponse = await _mobileApi.GetDownloadLectureAudio(Lecture.LectureId);
                        await LoadTest();
                    }

                    var downloadedLecture = await App.Database.GetLectureAsyncById(Lecture.LectureId);

                    // && binds tighter than ||, so this reads as (downloaded and not a sample) or
                    // (the reply has a non-empty privateUrl). A downloaded full lecture therefore
                    // plays even when the URL request returned nothing usable.
                    if (downloadedLecture != null && !isSample || AudioUrlResponse != null && AudioUrlResponse.privateUrl != null && AudioUrlResponse.privateUrl.Length > 0)
                    {
                        // A bookmark of 0 means the lecture has never been started. It is moved to
                        // status 1 on the server when online and always locally, and the
                        // disclosures modal is shown before playback (not for a sample).
                        if (Lecture.Bookmark == 0 && !isSample)
                        {
                            try
                            {
                                // AUTO CHANGE LISTENED TO IN PROGRESS
                                if (InternetConnectivity.Instance.IsConnected)
                                {
                                    await _mobileApi.ChangeStatus(new ChangeStatusRequest
                                    {
                                        Status = 1,
                                        LectureId = Lecture.LectureId
                                    });
                                }

                                // The local row is set to status 1 whether or not the server call
                                // above ran. The third argument passes whether the device is
                                // offline.
                                await App.Database.UpdateLectureStatusAsync(Lecture.LectureId, 1, !InternetConnectivity.Instance.IsConnected);
                                var _disclosureForm = new MoreInformationPage();
                                // The disclaimer is passed through RecursiveHtmlDecode, and then
                                // every tag matching <.*?> is removed. The match is non-greedy, so
                                // "<p>A</p><p>B</p>" becomes "AB". An empty disclaimer falls back
                                // to a resource message.
                                _disclosureForm.InitForm("Disclosures", Regex.Replace(input: !string.IsNullOrEmpty(Lecture.LectureDisclaimers) ? ApiSDK.Utils1.Utility.RecursiveHtmlDecode(Lecture.LectureDisclaimers) : AppResource.LectureDisclosureEmptyMessage, pattern: "<.*?>", replacement: string.Empty));
                                await Shell.Current.Navigation.PushModalAsync(_disclosureForm);
                            }
                            catch (Exception ex)
                            {
                                ex.AnalyticsLogError("Error while displaying disclosures.");
                            }
                        }

                        // For a full lecture a downloaded file takes precedence over streaming.
                        // Otherwise the private URL is streamed from the saved bookmark. Passing
                        // the string through Uri throws on a malformed URL, and the outer catch
                        // logs that.
                        if (downloadedLecture != null && !isSample)
                            await playDownloadedAudioAsync();
                        else
                            await PlayMusicAsync(new Uri(AudioUrlResponse.privateUrl).ToString(), TimeSpan.FromSeconds(Lecture.Bookmark), isSample);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.SystemSomethingWrongMessage, AppResource.SystemOK);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error initializing lecture play");
            }
        }

        /// <summary>
        /// Returns the post-test UI to its starting state for a new lecture. Setting
        /// IsPostTestValid and IsPostSaveValid also re-queries the submit and save commands.
        /// </summary>
        private void resetAttributes()
        {
            ShowUpgradeMessage = false;
            IsPostTestRetakeButtonVisible = false;
            PostTestSelectionMode = SelectionMode.Multiple;
            IsPostTestRetakeCommandExecuted = false;
            IsPostTestValid = false;
            IsPostSaveValid = false;
            SelectedCorrectAnswersinCurrentAttempt.Clear();
            EvaluationAccordionEnable = true;
            EvaluationAccordionOpacity = 1;
        }

        /// <summary>
        /// Reports through the callback whether a Lecture is already set, and makes no request. The
        /// method is async void, so only an exception thrown by the callback reaches the catch,
        /// which logs it and shows an alert.
        /// </summary>
        public async void GetLectureDataByID(LectureCallBack lectureCB)
        {
            try
            {
                if (Lecture != null)
                {
                    lectureCB.Invoke(this, true);
                }
                else
                {
                    lectureCB.Invoke(this, false);
                }
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while getting lectures by LectureId.");
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
            }
        }

        /// <summary>
        /// Formats credits as the number, a line break and a label. "1" shows 1 with "Credit";
        /// "1.5" shows 1.5 with "Credits"; an empty or unparsable string parses to 0 and shows 0
        /// with "Credits". A negative value leaves the displayed text unchanged. The whole method
        /// is skipped when value equals the last raw string it received.
        /// </summary>
        protected void SetLectureCredits(string value)
        {
            if (lectureCredits != value)
            {
                lectureCredits = value;

                Double.TryParse(value, out Double val);

                if (val >= 0)
                {
                    var credit = "Credits";
                    if (val == 1)
                    {
                        credit = "Credit";
                    }
                    LectureCredits = (val.ToString() + "\n" + credit).Replace("\n", Environment.NewLine);
                }
                else return;
            }
        }

        /// <summary>
        /// The comparison is against the displayed name, which is already decoded and stripped, so
        /// a raw name containing markup is processed again on every call. An empty or null name
        /// shows "No Data".
        /// </summary>
        protected void SetLectureName(string value)
        {
            if (LectureName != value)
            {
                LectureName = Regex.Replace(input: (!string.IsNullOrEmpty(value) ? ApiSDK.Utils1.Utility.RecursiveHtmlDecode(value) : "No Data"), pattern: "<.*?>", replacement: string.Empty);
            }
        }

        /// <summary>
        /// Mirrors MediaManager's current state into this view model and the mini player singleton,
        /// so both play buttons agree. Any state other than playing counts as not playing.
        /// </summary>
        void Current_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (CrossMediaManager.Current != null && CrossMediaManager.Current.IsPlaying())
            {
                IsPlaying = true;
                MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = true;
            }
            else
            {
                IsPlaying = false;
                MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = false;
            }
        }

        /// <summary>
        /// Two subscriptions share the ShouldIShowMiniPlayer name because MessagingCenter keys on
        /// the sender type: one serves MiniPlayerModel senders and one serves ContentPage senders
        /// with a bool argument. Both answer only while IsMiniPlayerEnabled is true. LogOut
        /// disables the mini player and stops playback without awaiting Stop.
        /// </summary>
        private void setUpSubscribers()
        {
            MessagingCenter.Subscribe<MiniPlayerModel>(this, "ShouldIShowMiniPlayer", (sender) =>
            {
                if (IsMiniPlayerEnabled)
                    MessagingCenter.Send<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", true);
            });

            MessagingCenter.Subscribe<ContentPage, bool>(this, "ShouldIShowMiniPlayer", (sender, arg) =>
            {
                if (IsMiniPlayerEnabled)
                    MessagingCenter.Send<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", true);
            });

            MessagingCenter.Subscribe<ContentPage>(this, "LogOut", (sender) =>
            {
                IsMiniPlayerEnabled = false;

                if (CrossMediaManager.Current != null && CrossMediaManager.Current.IsPlaying())
                    CrossMediaManager.Current.Stop();
            });

        }

        /// <summary>
        /// The order matters: LoadEvaluation can rewrite the CRNA post-test header from PostTest,
        /// so the post-test is loaded first. Each loader logs its own errors, so one failed load
        /// does not stop the next.
        /// </summary>
        public async Task LoadTest()
        {
            try
            {
                await LoadPreTest();
                await LoadPostTest();
                await LoadEvaluation();
                this.lectureLoadedforTest = this.Lecture;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error loading tests and evaluation");
            }
        }

        private async Task LoadPreTest()
        {
            try
            {
                // An expired lecture clears the pre-test without asking the server. Otherwise a
                // non-success reply keeps the previous PreTest and submit flag, while the header
                // is still reset to the default text.
                if (Utility.CheckIfLectureExpired(Lecture.LectureExpirationDateCrna, Lecture.LectureExpirationDate) == true)
                {
                    PreTest = null;
                    IsPreTestSubmitAllowed = false;
                    PreTestHeaderText = AppResource.DefaultExpirationLectureMessage;
                    return;
                }
                var response = await _mobileApi.GetLectureTestPretest(lecture.LectureId);

                PreTestHeaderText = AppResource.PreTestHeaderDefaultMessage;

                if (response.IsSuccessStatusCode)
                {
                    PreTest = response.Content;
                    IsPreTestSubmitAllowed = PreTest != null && PreTest.AllowSubmit;
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error loading pretest");
            }
        }

        private async Task LoadPostTest(bool redirectToEvalution = false, bool isSubmit = false)
        {
            try
            {
                // The company profile is checked first. When the post-test is disabled, the test
                // is cleared and the profile's display text becomes the header; buttons, flags and
                // the attempt id keep their earlier values.
                var companyProfile = await ProfileManager.Instance.GetNonCmeProductAccessDetailsAsync();

                if (companyProfile.IsPosttestDisabled)
                {
                    PostTestHeaderText = companyProfile.MobilePosttestNonCmeDisplaytext;
                    PostTest = null;
                    return;
                }
                
                if (Utility.CheckIfLectureExpired(Lecture.LectureExpirationDateCrna, Lecture.LectureExpirationDate) == true)
                {
                    PostTest = null;
                    IsPostTestSubmitAllowed = false;
                    setPostTestHeaderContent(null, false, false, true);
                    EvaluationAccordionEnable = false;
                    EvaluationAccordionOpacity = 0.5;
                    return;                    
                }
                // IsPostTestSubmitted is taken from the reply before its success is checked,
                // because the free-trial gate below needs it.
                var response = await _mobileApi.GetLectureTestPosttest(lecture.LectureId);
                IsPostTestSubmitted = response?.Content?.Submitted;

                // The free-trial gate is skipped after a submit so the result can be shown.
                // Otherwise a trial user who is not eligible sees the upgrade message instead of
                // an unsubmitted test; a test already submitted is still shown.
                if (FreeTrial.Instance.IsFreeTrial && !isSubmit)
                {
                    ShowUpgradeMessage = false;

                    if (!FreeTrial.Instance.IsUserEligibleForPost && !IsPostTestSubmitted.Value)
                    {
                        ShowUpgradeMessage = !FreeTrial.Instance.IsUserEligibleForPost;
                        PostTestHeaderText = "";
                        PostTest = null;
                        return;
                    }
                }

                if (response.IsSuccessStatusCode)
                {
                    IsPostTestRetakeCommandExecuted = false;
                    PostTest = response.Content;
                    IsPostTestSubmitAllowed = PostTest != null && PostTest.AllowSubmit;
                    // An unsubmitted test with AttemptId 42 keeps 42 for later saves and the
                    // submit; once Submitted is true the id becomes 0.
                    PostTestAttemptId = (PostTest != null && !PostTest.Submitted) ? PostTest.AttemptId : 0;

                    if (IsCRNAUser)
                    {
                        SubmitButtonText = AppResource.PostTestCRNASubmitButtonText;
                    }
                    else
                    {
                        SubmitButtonText = AppResource.PostTestSubmitButtonText;
                    }

                    // Header, buttons and validity are derived from the new PostTest in this
                    // order. IsPostSaveValid is cleared so Save stays disabled until something
                    // sets it again.
                    setPostTestHeaderContent(PostTest, redirectToEvaluation: redirectToEvalution);
                    setButtonsVisibility(PostTest);
                    ValidatePostTestAnswers();
                    IsPostSaveValid = false;

                    // A passed test sends status 3 to the server each time it is loaded, including
                    // reloads after a save, not only after the submit that passed it.
                    if (PostTest.Passed)
                        await _mobileApi.ChangeStatus(new ChangeStatusRequest {
                            Status = 3,
                            LectureId = Lecture.LectureId
                        });
                }
                else
                {
                    PostTestAttemptId = 0;
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error loading Post Test");
            }
        }

        /// <summary>
        /// Decides which post-test buttons show; it reads the PostTest property rather than its
        /// argument. A test that disallows submit hides all three. For a CRNA user an unsubmitted
        /// test shows Save and Submit and dims the evaluation to 0.5, and anything else hides all.
        /// For other users an unsubmitted test shows Save and Submit, and a submitted or missing
        /// one shows only Retake.
        /// </summary>
        private void setButtonsVisibility(AccreditationTestDto postTest)
        {
            if (PostTest != null && !PostTest.AllowSubmit)
            {
                IsPostTestSaveButtonVisible = false;
                IsPostTestSubmitButtonVisible = false;
                IsPostTestRetakeButtonVisible = false;
                EvaluationAccordionOpacity = 1;
            }
            else
            {
                if (UserAttributes.Instance.IsCRNAUser == true)
                {
                    if (PostTest != null && !PostTest.Submitted)
                    {
                        IsPostTestSaveButtonVisible = true;
                        IsPostTestSubmitButtonVisible = true;
                        IsPostTestRetakeButtonVisible = false;
                        EvaluationAccordionOpacity = 0.5;
                    }
                    else
                    {
                        IsPostTestSaveButtonVisible = false;
                        IsPostTestSubmitButtonVisible = false;
                        IsPostTestRetakeButtonVisible = false;
                        EvaluationAccordionOpacity = 1;
                    }
                }
                else
                {
                    if (PostTest != null && !PostTest.Submitted)
                    {
                        IsPostTestSaveButtonVisible = true;
                        IsPostTestSubmitButtonVisible = true;
                        IsPostTestRetakeButtonVisible = false;
                        IsPostTestRetakeCommandExecuted = false;
                        SelectedCorrectAnswersinCurrentAttempt.Clear();
                    }
                    else
                    {
                        IsPostTestSaveButtonVisible = false;
                        IsPostTestSubmitButtonVisible = false;
                        IsPostTestRetakeButtonVisible = true;
                        PostTestSelectionMode = SelectionMode.Multiple;
                        IsPostTestRetakeCommandExecuted = false;
                        SelectedCorrectAnswersinCurrentAttempt.Clear();
                    }
                }
            }

        }

        private async Task LoadEvaluation()
        {
            try
            {
                if (Lecture == null)
                {
                    return;
                }

                var response = await _mobileApi.IsLectureEvaluationExist(Lecture.LectureId);

                if (response != null && response.IsSuccessStatusCode)
                {
                    // The existence check returns a raw HTTP reply whose body is compared with the
                    // exact text "true". Any other body, such as "True" or "false", fetches the
                    // evaluation questions.
                    string evaluationExists = await response?.Content?.ReadAsStringAsync();

                    if (evaluationExists == "true")
                    {
                        IsEvaluationHeaderVisible = false;
                        IsEvaluationFooterVisible = false;
                        IsCRNAHeaderVisible = false;
                        EvaluationThankyouVisible = true;
                        TestEvaluation = null;

                        if (UserAttributes.Instance.IsCRNAUser == true)
                        {
                            // For a CRNA user the post-test header is recomputed with the
                            // evaluation marked complete, which selects the final success text
                            // once the post-test has passed.
                            setPostTestHeaderContent(postTest: PostTest, isEvaluationCompleted: true);
                        }
                    } 
                    else
                    {
                        TestEvaluation = await _mobileApi.GetLectureEvaluation(Lecture.LectureId);

                        if (IsCRNAUser)
                        {
                            IsCRNAHeaderVisible = true;
                            SubmitButtonText = AppResource.PostTestCRNASubmitButtonText;
                        }
                        else
                        {
                            IsEvaluationHeaderVisible = true;
                            SubmitButtonText = AppResource.PostTestSubmitButtonText;
                        }
                        IsEvaluationFooterVisible = true;
                        EvaluationThankyouVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while loading evaluation for a lecture/issue");
            }
        }

        private async Task SubmitPreTestAnswers()
        {
            try
            {
                // One AttemptResponse is added per selected answer, so a question with two
                // selected answers sends two responses with the same question id.
                var attemptRequest = new AttemptRequestPreTest
                {
                    LectureId = lecture.LectureId,
                    AccreditationTestId = this.PreTest.Id,
                    Responses = new List<AttemptResponse>()
                };

                this.PreTest.Questions.ForEach(q =>
                {
                    q.Answers.ForEach(a =>
                    {
                        if (a.IsSelected)
                        {
                            attemptRequest.Responses.Add(new AttemptResponse(q.Id, a.Id));
                        }
                    });
                });

                var response = await _mobileApi.SubmitPreTest(attemptRequest);

                if (response.IsSuccessStatusCode)
                {
                    Analytics.TrackEvent("Player_Pretest_Submitted", new Dictionary<string, string>
                    {
                        { "LectureId", lecture.LectureId.ToString() ?? "" },
                        { "UserId", UserAttributes.Instance.CustId ?? "" }
                    });
                    // Reloading brings PreTest and its submit flag up to the server's state after
                    // the attempt.
                    await LoadPreTest();
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while submitting pretest.");
            }
        }

        private async Task SavePostTestAnswers()
        {
            try
            {
                // Saves the current selections under PostTestAttemptId without submitting them,
                // then reloads the post-test, which recomputes buttons and header. A failure shows
                // the save-failure alert.
                var attemptRequest = new AttemptRequestPostTest
                {
                    LectureId = lecture.LectureId,
                    AccreditationTestId = PostTest.Id,
                    Responses = new List<AttemptResponse>(),
                    AttemptId = PostTestAttemptId
                };

                this.PostTest.Questions.ForEach(q =>
                {
                    q.Answers.ForEach(a => {
                        if (a.IsSelected)
                        {
                            attemptRequest.Responses.Add(new AttemptResponse(q.Id, a.Id));
                        }
                    });
                });

                var response = await _mobileApi.SavePostTest(attemptRequest);

                if (response.IsSuccessStatusCode)
                {
                    Analytics.TrackEvent("Player_Posttest_Saved", new Dictionary<string, string>
                    {
                        { "LectureId", lecture.LectureId.ToString() ?? "" },
                        { "UserId", UserAttributes.Instance.CustId ?? "" }
                    });
                    await LoadPostTest();
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.PostTestAnswersSaveFailureMessage);
                ex.AnalyticsLogError("Error while saving posttest answers.");
            }

        }

        private async void ResetUIForRetakePostTest()
        {
            Analytics.TrackEvent("Player_Retake_Posttest", new Dictionary<string, string>
            {
                { "LectureId", lecture.LectureId.ToString() ?? "" },
                { "UserId", UserAttributes.Instance.CustId ?? "" }
            });

            // Starts a retake locally. Setting PostTest to null and then back to the same object
            // raises two change notices, so bindings see a new value and pick up the mode and
            // header changes.
            IsPostTestSaveButtonVisible = true;
            IsPostTestSubmitButtonVisible = true;
            IsPostTestRetakeButtonVisible = false;
            PostTestSelectionMode = SelectionMode.Multiple;

            var postTestCopy = this.PostTest;
            this.PostTest = null;
            this.PostTest = postTestCopy;
            PostTestHeaderText = AppResource.PostTestHeaderDefaultMessage;
            IsPostTestRetakeCommandExecuted = true;
            // Correct answers are recorded from the submitted attempt before the fresh copy
            // replaces it.
            recordCorrectAnswersInCurrentAttempt();
            IsPostTestValid = false;
            ApiResponse<AccreditationTestDto> response;
            // On a failed fetch the method returns with the retake UI already showing over the old
            // answers.
            try
            {
                response = await _mobileApi.GetLectureTestPosttest(lecture.LectureId);
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while loading the post-test for a retake.");
                return;
            }
            // The fresh copy keeps the server's selections, except that any answer selected and
            // wrong in the old attempt is deselected. A question answered wrongly with answer 12
            // has 12 cleared, and a question answered with its right answer keeps it. A success
            // with null content sets PostTest to null.
            if (response.IsSuccessStatusCode)
            {
                if (response.Content != null)
                {
                    foreach (var q in this.PostTest.Questions)
                    {
                        foreach (var a in q.Answers)
                        {
                            if (a.IsSelected && !a.IsRight)
                            {
                                var _resetQuestion = response.Content.Questions.FirstOrDefault(qn => qn.Id == q.Id);

                                if (_resetQuestion != null)
                                {
                                    var _resetAnswer = _resetQuestion.Answers.FirstOrDefault(an => an.Id == a.Id);

                                    if (_resetAnswer != null)
                                        _resetAnswer.IsSelected = false;
                                }
                            }
                        }
                    }
                }
                this.PostTest = response.Content;
            }
        }

        private void recordCorrectAnswersInCurrentAttempt()
        {
            // For each question with at least one answer that is both right and selected, the ids
            // of all that question's answers are added, not only the right one. A question with
            // answers 5, 6 and 7, where 6 is right and selected, adds 5, 6 and 7; a wrongly
            // answered question adds nothing. The flag is reset after every question.
            SelectedCorrectAnswersinCurrentAttempt.Clear();
            var isCorrectlyAnswered = false;
            foreach (var q in this.PostTest.Questions)
            {
                q.Answers.ForEach(a =>
                {
                    if (a.IsRight && a.IsSelected)
                        isCorrectlyAnswered = true;
                });
                if (isCorrectlyAnswered)
                {
                    q.Answers.ForEach(a =>
                    {
                        SelectedCorrectAnswersinCurrentAttempt.Add(a.Id);
                    });
                }
                isCorrectlyAnswered = false;
            }
        }

        private async Task SubmitPostTestAnswers()
        {
            try
            {
                // The validity check repeats the command's CanExecute, because the command can run
                // before its enabled state catches up with the deferred re-query.
                if (!IsPostTestValid)
                    return;

                var attemptRequest = new AttemptRequestPostTest
                {
                    LectureId = lecture.LectureId,
                    AccreditationTestId = PostTest.Id,
                    Responses = new List<AttemptResponse>(),
                    AttemptId = PostTestAttemptId
                };

                this.PostTest.Questions.ForEach(q =>
                {
                    q.Answers.ForEach(a => {
                        if (a.IsSelected)
                        {
                            attemptRequest.Responses.Add(new AttemptResponse(q.Id, a.Id));
                        }
                    });
                });

                var response = await _mobileApi.SubmitPostTest(attemptRequest, AppManager.Instance.AppName);

                if (response.IsSuccessStatusCode)
                {
                    Analytics.TrackEvent("Player_Posttest_Submitted", new Dictionary<string, string>
                    {
                        { "LectureId", lecture.LectureId.ToString() ?? "" },
                        { "UserId", UserAttributes.Instance.CustId ?? "" }
                    });
                    // After success, credit score listeners are notified and free-trial
                    // eligibility is used up. The reload with redirectToEvalution asks the view to
                    // open the evaluation section for a CRNA pass.
                    MessagingCenter.Send(this, Constants.kUpdateCreditScore);
                    FreeTrial.Instance.IsUserEligibleForPost = false;
                    await LoadPostTest(redirectToEvalution: true, isSubmit: true);
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while submitting posttest answers.");
            }
        }

        private async Task SubmitTestEvaluation()
        {
            try
            {
                var userEvaluationResponses = new List<UserEvaluationResponse>();
                var evaluationResponse = new TestEvaluationResponse();

                // Builds one response per answered question. Choice questions (multiple, single,
                // yes/no) count when any option is selected or a comment was typed. Open-ended
                // ones count when a comment exists, and that comment also becomes the request's
                // Comment. AdditionalComment questions are always added and carry
                // ShareYourComments into Allow. A missing AssociatedItemGuid is sent as
                // Guid.Empty.
                TestEvaluation.Questions.ForEach(q =>
                {
                    var userEvaluationResp = new UserEvaluationResponse
                    {
                        QuestionItemGuid = q.QuestionItemGuid,
                        AssociatedItemGuid = q.AssociatedItemGuid ?? Guid.Empty
                    };
                    var userReponse = userEvaluationResp;


                    if (q.Template == EvaluationQuestionTemplateType.MultipleChoice
                        || q.Template == EvaluationQuestionTemplateType.SingleChoice
                        || q.Template == EvaluationQuestionTemplateType.YesNo)
                    {
                        if (q.Answers.Any(a => a.IsSelected) || !string.IsNullOrEmpty(q.QuestionComment))
                        {
                            userReponse.Response = q.QuestionComment;
                            if (q.Answers != null && q.Answers.Count > 0)
                            {
                                // A comment with no option selected is sent without an option,
                                // and does not count as an answered choice question.
                                userReponse.ResponseItemGuid = q.Answers.FirstOrDefault(a => a.IsSelected)?.AnswerGuid;
                                userReponse.isMultipleQuestion = userReponse.ResponseItemGuid != null;
                            }
                            userEvaluationResponses.Add(userReponse);
                        }
                    }

                    if (q.Template == EvaluationQuestionTemplateType.OpenEnded && !String.IsNullOrEmpty(q.QuestionComment))
                    {
                        evaluationResponse.Comment = q.QuestionComment;
                        userReponse.Response = q.QuestionComment;
                        userEvaluationResponses.Add(userReponse);
                    }

                    if (q.Template == EvaluationQuestionTemplateType.AdditionalComment)
                    {
                        evaluationResponse.Allow = q.ShareYourComments;
                        userEvaluationResponses.Add(userReponse);
                    }

                });

                if (IsCRNAUser)
                {
                    // CRNA users must answer every choice question: the number of questions
                    // flagged IsMultipleOptions has to equal the number of responses that carried
                    // a selected option. With 5 such questions and 4 selections the alert shows
                    // and nothing is sent.
                    int mulitpleQuestionsCount = findMultipleQuestionsCount(this.TestEvaluation.Questions);
                    int answeredMultipleQuestions = findAnsweredMultipleQuestions(userEvaluationResponses);
                    if (mulitpleQuestionsCount != answeredMultipleQuestions)
                    {
                        await Application.Current.MainPage.DisplayAlert("", "You have to answer all multiple choice questions to submit the evaluation.", "Close");
                        return;
                    }
                    else
                    {
                        evaluationResponse.ContentId = new ContentId
                        {
                            Id = lecture.LectureId,
                            Type = ContentType.Lecture
                        };
                        evaluationResponse.Show = false;
                        evaluationResponse.Responses = userEvaluationResponses;
                        try
                        {
                            var response = await _mobileApi.SaveLectureEvalution(evaluationResponse);
                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                Analytics.TrackEvent("Player_Evaluation_Submitted_CRNA", new Dictionary<string, string>
                                {
                                    { "LectureId", lecture.LectureId.ToString() ?? "" },
                                    { "UserId", UserAttributes.Instance.CustId ?? "" }
                                });
                                // A successful CRNA save reloads the evaluation, which switches to
                                // the thank-you state, and returns. A non-OK reply or an exception
                                // falls through to the general check below.
                                await LoadEvaluation();
                                return;
                            }
                            else
                            {
                                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                } 
                // The general path needs more than one collected response. AdditionalComment
                // questions are added whether or not anything was entered, so each one counts
                // toward this threshold.
                if (userEvaluationResponses.Count > 1)
                {
                    evaluationResponse.ContentId = new ContentId
                    {
                        Id = lecture.LectureId,
                        Type = ContentType.Lecture
                    };
                    evaluationResponse.Show = false;
                    evaluationResponse.Responses = userEvaluationResponses;

                    try
                    {
                        var response = await _mobileApi.SaveLectureEvalution(evaluationResponse);
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Analytics.TrackEvent("Player_Evaluation_Submitted", new Dictionary<string, string>
                            {
                                { "LectureId", lecture.LectureId.ToString() ?? "" },
                                { "UserId", UserAttributes.Instance.CustId ?? "" }
                            });
                            await LoadEvaluation();
                        }
                        else
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "You have to answer at least one question to submit the evaluation.", "Close");
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error  submitting test evaluation");
            }
        }

        /// <summary>
        /// Counts questions flagged IsMultipleOptions. For CRNA users the result is compared with
        /// findAnsweredMultipleQuestions.
        /// </summary>
        private int findMultipleQuestionsCount(ICollection<EvaluationQuestion> questions)
        {
            int count = 0;
            foreach (var question in questions)
            {
                if (question.IsMultipleOptions)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Counts responses whose isMultipleQuestion was set, which happens only when a choice
        /// question had an option selected.
        /// </summary>
        private int findAnsweredMultipleQuestions(ICollection<UserEvaluationResponse> answers)
        {
            int count = 0;
            foreach (var answer in answers)
            {
                if (answer.isMultipleQuestion)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Sets IsPreTestValid once every question has at least one selected answer. With 3
        /// questions and selections in 2 the flag is left as it was. The method never sets false,
        /// and a missing or empty test changes nothing.
        /// </summary>
        public void ValidatePreTestAnswers()
        {
            if (PreTest != null && PreTest.Questions.Any())
            {
                int questionsCount = PreTest.Questions.Count();

                if (PreTest.Questions.Count(q => q.Answers.Any(a => a.IsSelected)) == questionsCount)
                {
                    IsPreTestValid = true;
                }
            }
        }

        /// <summary>
        /// Same rule for the post-test. Setting IsPostTestValid re-queries the Submit command.
        /// LoadPostTest calls this after each load, and resetAttributes and the retake path clear
        /// the flag.
        /// </summary>
        public void ValidatePostTestAnswers()
        {
            if (PostTest != null && PostTest.Questions.Any())
            {
                int questionsCount = PostTest.Questions.Count();

                if (PostTest.Questions.Count(q => q.Answers.Any(a => a.IsSelected)) == questionsCount)
                {
                    IsPostTestValid = true;
                }
            }
        }

        /// <summary>
        /// Chooses the post-test header text. Expired lectures get an expiration message, the CRNA
        /// one only when LectureCreditsCrna parses to more than 0. A test that disallows submit and
        /// carries a Message shows that Message. Otherwise a resource template is filled with the
        /// score tokens.
        /// </summary>
        private void setPostTestHeaderContent(AccreditationTestDto postTest, bool redirectToEvaluation = false, 
          bool isEvaluationCompleted = false, bool isLectureExpired = false)
        {

            if (Lecture == null)
                return;

            if (isLectureExpired)
            {
                if (UserAttributes.Instance.IsCRNAUser == true)
                {
                    Double.TryParse(Lecture.LectureCreditsCrna, out Double crnaCredits);
                    if (!string.IsNullOrEmpty(Lecture.LectureCreditsCrna) && crnaCredits > 0)
                    {
                        PostTestHeaderText = AppResource.CRNAExpirationLectureMessage;
                    }
                    else
                    {
                        PostTestHeaderText = AppResource.DefaultExpirationLectureMessage;
                    }
                    return;
                }
                PostTestHeaderText = AppResource.DefaultExpirationLectureMessage;
                return;
            }
            if (!postTest.AllowSubmit && !String.IsNullOrEmpty(postTest.Message))
            {
                PostTestHeaderText = postTest.Message;
            }
            else
            {
                // Score 0.834 rounds to 83. With 10 questions and 8 right-and-selected answers the
                // tokens become 83, 8 and 10. The credits token holds the CRNA or the general
                // credits according to UserAttributes, whatever its name says.
                var score = Math.Round(postTest.Score * 100, 0);
                var totalQuestions = postTest.Questions.Count;
                var correctlyAnsweredQuestionsCount = findCorrectlyAnsweredQuestions(postTest.Questions);

                //creating dictionary for replacing tokens in post test success or failed message.
                var tokenMessages = new Dictionary<string, string>()
                {
                    { "{score}", score.ToString() },
                    { "{correctlyAnsweredQuestionsCount}", correctlyAnsweredQuestionsCount.ToString() },
                    { "{totalQuestions}", totalQuestions.ToString() },
                    { "{LectureCreditsCrna}", (UserAttributes.Instance.IsCRNAUser == true) ? Lecture.LectureCreditsCrna : Lecture.LectureCredits }
                };

                // CRNA users see the pass message only once the evaluation is complete; a pass
                // before that uses the message asking for the evaluation. When
                // redirectToEvaluation is set, a CRNA pass also asks the view to open the
                // evaluation section with a filled-in modal text.
                if (UserAttributes.Instance.IsCRNAUser == true)
                {
                    if (!postTest.Submitted)
                    {
                        PostTestHeaderText = Utility.ReplaceTokens(AppResource.CRNAPostTestDefaultMessage, tokenMessages);
                    }
                    else
                    {
                        if (postTest.Passed)
                        {
                            if (isEvaluationCompleted)
                            {
                                PostTestHeaderText = Utility.ReplaceTokens(AppResource.CRNAPostTestSuccessMessage, tokenMessages);
                                Analytics.TrackEvent("Player_Posttest_Passed_CRNA", new Dictionary<string, string>
                                {
                                    { "LectureId", lecture.LectureId.ToString() ?? "" },
                                    { "UserId", UserAttributes.Instance.CustId ?? "" }
                                });
                            }
                            else {
                                PostTestHeaderText = Utility.ReplaceTokens(AppResource.CRNAPostTestSuccessButEvaluationNotCompletedMessage, tokenMessages);
                            }

                            if (redirectToEvaluation && UserAttributes.Instance.IsCRNAUser == true && PostTest.Passed)
                            {
                                MessagingCenter.Send(this, Constants.kOpenEvaluationSection, Utility.ReplaceTokens(AppResource.PostTestCRNAModalContentMessage, tokenMessages));
                            }
                        }
                        else
                        {
                            PostTestHeaderText = Utility.ReplaceTokens(AppResource.CRNAPostTestFailureMessage, tokenMessages);
                        }
                    }

                }
                else
                {
                    if (!postTest.Submitted)
                    {
                        PostTestHeaderText = AppResource.PostTestHeaderDefaultMessage;
                    }
                    else
                    {
                        if (postTest.Passed)
                        {
                            // This event fires on every header refresh of a passed test, including
                            // reloads after a save and on reopening the lecture.
                            Analytics.TrackEvent("Player_Posttest_Passed", new Dictionary<string, string>
                            {
                                { "LectureId", lecture.LectureId.ToString() ?? "" },
                                { "UserId", UserAttributes.Instance.CustId ?? "" }
                            });
                            PostTestHeaderText = Utility.ReplaceTokens(AppResource.PostTestSuccessMessage, tokenMessages);
                        }
                        else
                            PostTestHeaderText = Utility.ReplaceTokens(AppResource.CRNAPostTestFailureMessage, tokenMessages);
                    }

                }
            }
        }

        /// <summary>
        /// Counts answers that are both right and selected across all questions, so a question with
        /// two right answers that are both selected adds 2.
        /// </summary>
        private int findCorrectlyAnsweredQuestions(ICollection<QuestionDto> questions)
        {
            int correctlyAnsweredQuestions = 0;
            foreach (var q in questions)
            {
                q.Answers.ForEach(a =>
                {
                    if (a.IsRight && a.IsSelected)
                    {
                        correctlyAnsweredQuestions++;
                    }
                });
            }
            return correctlyAnsweredQuestions;
        }

        /// <summary>
        /// Each tap moves to the next speed in the cycle 1x, 1.25x, 1.5x, 2x, 0.5x and back to 1x,
        /// updating both the label and the player. A label outside this set changes nothing.
        /// </summary>
        async void PlayBackSpeed()
        {
            if (speed.Equals("1x"))
            {
                Speed = "1.25x";
                CrossMediaManager.Current.Speed = 1.25f;
                Analytics.TrackEvent("Player_Playback_Speed_1.25");
            }
            else if (speed.Equals("1.25x"))
            {
                Speed = "1.5x";
                CrossMediaManager.Current.Speed = 1.50f;
                Analytics.TrackEvent("Player_Playback_Speed_1.5");
            }
            else if (speed.Equals("1.5x"))
            {
                Speed = "2x";
                CrossMediaManager.Current.Speed = 2;
                Analytics.TrackEvent("Player_Playback_Speed_2");
            }
            else if (speed.Equals("2x"))
            {
                Speed = "0.5x";
                CrossMediaManager.Current.Speed = 0.5f;
                Analytics.TrackEvent("Player_Playback_Speed_0.5");
            }
            else if (speed.Equals("0.5x"))
            {
                Speed = "1x";
                CrossMediaManager.Current.Speed = 1;
                Analytics.TrackEvent("Player_Playback_Speed_1");
            }

            // On iOS, changing speed while the player is buffering pauses playback and updates
            // both play buttons.
            if (Device.RuntimePlatform == Device.iOS && CrossMediaManager.Current.State == MediaPlayerState.Buffering)
            {
                await CrossMediaManager.Current.Pause();
                IsPlaying = false;
                MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = false;
            }
        }

        /// <summary>
        /// Applies the current label to the player without advancing the cycle. It runs after a new
        /// media item is set up and on an iOS resume, where the speed is set again.
        /// </summary>
        void updatePlaySpeed()
        {
            if (speed.Equals("1x"))
            {
                CrossMediaManager.Current.Speed = 1;
            }
            else if (speed.Equals("1.25x"))
            {
                CrossMediaManager.Current.Speed = 1.25f;
            }
            else if (speed.Equals("1.5x"))
            {
                CrossMediaManager.Current.Speed = 1.50f;
            }
            else if (speed.Equals("2x"))
            {
                CrossMediaManager.Current.Speed = 2;
            }
            else if (speed.Equals("0.5x"))
            {
                CrossMediaManager.Current.Speed = 0.5f;
            }
        }

        private async Task PlayNextLecture()
        {
            if (enableNextLecture)
            {
                // The gate closes at once. Tests and scroll flags are cleared before switching.
                // Credits and name are set from the current lecture here, and InitPlay sets them
                // again for the new one.
                enableNextLecture = false;
                this.PreTest = null;
                this.PostTest = null;
                this.summary_scrolled = false;
                this.objectives_scrolled = false;
                var lengthInSeconds = Utility.CheckIfLectureExpired(Lecture.LectureExpirationDateCrna, Lecture.LectureExpirationDate) == true ?
                    "0" : UserAttributes.Instance.IsCRNAUser == true ? Lecture.LectureCreditsCrna : Lecture.LectureCredits;

                Analytics.TrackEvent("Player_Next_Lecture");

                SetLectureCredits(lengthInSeconds);
                SetLectureName(Lecture.LectureName);
                // IndexOf returns -1 for an id not in the list, which makes the next index 0. With
                // 3 lectures and the current one at index 2, 2 is not below 2, so the
                // no-more-lectures alert shows and enableNextLecture stays false.
                var currentIndex = LectureIdsList.IndexOf(Lecture.LectureId);
                if (currentIndex < this.LectureIdsList.Count - 1)
                {
                    // The target's properties are loaded before the Lecture setter rebuilds the
                    // text fields from it. IsBusy stays true until the playback setup clears it.
                    await this.Lectures[currentIndex + 1].LoadLibraryProperties();
                    Lecture = this.Lectures[currentIndex + 1];
                    IsBusy = true;
                    await InitPlay();
                }
                else
                {
                    await Utility.ShortAlert(AppResource.NoLecturesToPlay);
                }
            }
        }

        async Task PlayPreviousLecture()
        {
            // Unlike PlayNextLecture, this has no enableNextLecture gate. At index 0, or for an id
            // missing from the list (-1), the alert shows; the tests are cleared either way.
            this.PreTest = null;
            this.PostTest = null;
            this.summary_scrolled = false;
            this.objectives_scrolled = false;
            Analytics.TrackEvent("Player_Previous_Lecture");
            var currentIndex = LectureIdsList.IndexOf(Lecture.LectureId);
            if (currentIndex > 0)
            {
                await this.Lectures[currentIndex - 1].LoadLibraryProperties();
                Lecture = this.Lectures[currentIndex - 1];
                IsBusy = true;
                await InitPlay();
            }
            else
            {
                await Utility.ShortAlert(AppResource.NoLecturesToPlay);
            }
        }

        async Task PlayRewind()
        {
            Analytics.TrackEvent("Player_Playbackward_15");
            // Jumps back 15 seconds only when the result stays above 0: at 40 s it seeks to 25 s,
            // while at 12 s or exactly 15 s nothing happens.
            var seekToValue = CrossMediaManager.Current.Position.TotalSeconds - 15;

            if (seekToValue > 0)
            {
                await CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(seekToValue));
            }
        }

        async Task PlayForward()
        {
            Analytics.TrackEvent("Player_Playforward_30");
            // Jumps ahead 30 seconds only while the result is within Duration: with Duration 600
            // s, 560 s goes to 590 s, but 580 s stays put.
            var seekToValue = CrossMediaManager.Current.Position.TotalSeconds + 30;

            if (seekToValue <= duration.TotalSeconds)
            {
                await CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(seekToValue));
            }
        }

        /// <summary>
        /// Called with the current position in seconds, and decides whether to persist it. Each
        /// save writes Lecture.Bookmark, sends the server bookmark and the playlist last-played
        /// when online, always writes the local database, and sends kUpdateProgress.
        /// </summary>
        public async Task UpdateBookmark(double value)
        {
            try
            {
                // A position behind LastBookMark, from seeking back, is saved at once and becomes
                // the new LastBookMark.
                if (value - LastBookMark < 0)
                {
                    LastBookMark = value;
                    Lecture.Bookmark = (int)value;
                    if (InternetConnectivity.Instance.IsConnected)
                    {
                        await _mobileApi.SetBookmark(new BookmarkRequest
                        {
                            Bookmark = (int)LastBookMark,
                            Lecture = Lecture.LectureId
                        });

                        // A non-numeric PlaylistID throws in Int32.Parse. The outer catch logs it,
                        // and the local save and progress message for this call are skipped.
                        if (Lecture.PlaylistID != null && Lecture.PlaylistID.Length > 0)
                            await _mobileApi.SetLastPlayed(new PlaylistLastUpdatedRequest
                            {
                                PlaylistId = Int32.Parse(Lecture.PlaylistID),
                                LectureId = Lecture.LectureId
                            });
                    }
                    try
                    {
                        await App.Database.UpdateLectureBookmarkAsync(Lecture.LectureId, (int)LastBookMark,
                            !InternetConnectivity.Instance.IsConnected);
                    }
                    catch (Exception ex)
                    {
                        ex.AnalyticsLogError("Error while updating bookmark value to local database.");
                    }

                    MessagingCenter.Send(this, Constants.kUpdateProgress, Lecture);
                }

                // The exact end of the lecture is saved without moving LastBookMark. The equality
                // holds only when the reported value matches Duration exactly.
                if (duration.TotalSeconds == value)
                {
                    Lecture.Bookmark = (int)value;
                    if (InternetConnectivity.Instance.IsConnected)
                    {
                        await _mobileApi.SetBookmark(new BookmarkRequest
                        {
                            Bookmark = (int)(value),
                            Lecture = Lecture.LectureId
                        });

                        if (Lecture.PlaylistID != null && Lecture.PlaylistID.Length > 0)
                            await _mobileApi.SetLastPlayed(new PlaylistLastUpdatedRequest
                            {
                                PlaylistId = Int32.Parse(Lecture.PlaylistID),
                                LectureId = Lecture.LectureId
                            });
                    }
                    try
                    {
                        await App.Database.UpdateLectureBookmarkAsync(Lecture.LectureId, (int)(value),
                            !InternetConnectivity.Instance.IsConnected);
                    }
                    catch (Exception ex)
                    {
                        ex.AnalyticsLogError("Error while updating bookmark value to local database.");
                    }

                    MessagingCenter.Send(this, Constants.kUpdateProgress, Lecture);
                }
                else if (value >= Constants.BookmarkInterval && LastBookMark == 0)
                {
                    LastBookMark = value;
                    Lecture.Bookmark = (int)value;
                    if (InternetConnectivity.Instance.IsConnected) {
                        await _mobileApi.SetBookmark(new BookmarkRequest
                        {
                            Bookmark = (int)LastBookMark,
                            Lecture = Lecture.LectureId
                        });

                        if (Lecture.PlaylistID != null && Lecture.PlaylistID.Length > 0)
                            await _mobileApi.SetLastPlayed(new PlaylistLastUpdatedRequest
                            {
                                PlaylistId = Int32.Parse(Lecture.PlaylistID),
                                LectureId = Lecture.LectureId
                            });
                    }
                    try
                    {
                        await App.Database.UpdateLectureBookmarkAsync(Lecture.LectureId, (int)LastBookMark,
                            !InternetConnectivity.Instance.IsConnected);
                    }
                    catch (Exception ex)
                    {
                        ex.AnalyticsLogError("Error while updating bookmark value to local database.");
                    }

                    MessagingCenter.Send(this, Constants.kUpdateProgress, Lecture);
                }
                else if (value - LastBookMark >= Constants.BookmarkInterval)
                {
                    LastBookMark = value;
                    Lecture.Bookmark = (int)value;
                    if (InternetConnectivity.Instance.IsConnected) {
                        await _mobileApi.SetBookmark(new BookmarkRequest
                        {
                            Bookmark = (int)LastBookMark,
                            Lecture = Lecture.LectureId
                        });

                        if (Lecture.PlaylistID != null && Lecture.PlaylistID.Length > 0)
                            await _mobileApi.SetLastPlayed(new PlaylistLastUpdatedRequest
                            {
                                PlaylistId = Int32.Parse(Lecture.PlaylistID),
                                LectureId = Lecture.LectureId
                            });
                    }
                    try
                    {
                        await App.Database.UpdateLectureBookmarkAsync(Lecture.LectureId, (int)LastBookMark,
                            !InternetConnectivity.Instance.IsConnected);
                    }
                    catch (Exception ex)
                    {
                        ex.AnalyticsLogError("Error while updating bookmark value to local database.");
                    }

                    MessagingCenter.Send(this, Constants.kUpdateProgress, Lecture);
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while updating bookmark value to local database/ API.");
            }
        }

        /// <summary>
        /// On finish the lecture is marked status 2 and its bookmark reset to 0, so the next open
        /// starts from the beginning. The sync runs fire-and-forget on the main thread while the
        /// player rewinds and may advance. The end of a sample changes nothing.
        /// </summary>
        async void Current_MediaItemFinished(object sender, MediaItemEventArgs e)
        {
            if (Lecture == null || IsSampleAudio)
                return;

            // Pausing first keeps the player from running on while the status sync and rewind
            // below happen.
            await CrossMediaManager.Current.Pause();
            IsPlaying = false;
            MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = false;

            // This task is not awaited, and PlayNextLecture below can replace Lecture meanwhile,
            // so the lambda reads the finished lecture from here.
            var finishedLecture = Lecture;
            Task.Run(async () =>
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        if (InternetConnectivity.Instance.IsConnected)
                        {
                            await _mobileApi.ChangeStatus(new ChangeStatusRequest
                            {
                                Status = 2,
                                LectureId = finishedLecture.LectureId
                            });
                            await _mobileApi.SetBookmark(new BookmarkRequest
                            {
                                Bookmark = 0,
                                Lecture = finishedLecture.LectureId
                            });
                            if (finishedLecture.PlaylistID != null && finishedLecture.PlaylistID.Length > 0)
                                await _mobileApi.SetLastPlayed(new PlaylistLastUpdatedRequest
                                {
                                    PlaylistId = Int32.Parse(finishedLecture.PlaylistID),
                                    LectureId = finishedLecture.LectureId
                                });
                        }

                        await App.Database.UpdateLectureStatusAsync(finishedLecture.LectureId, 2,
                            !InternetConnectivity.Instance.IsConnected);
                        await App.Database.UpdateLectureBookmarkAsync(finishedLecture.LectureId,
                            0, !InternetConnectivity.Instance.IsConnected);
                    }
                    catch (Exception ex)
                    {
                        ex.AnalyticsLogError("Error while updating lecture change status and bookmark status to Listened via API.");
                    }
                }).ConfigureAwait(false);
            });

            // The player is rewound to 0 while the status sync may still be running, so a replay
            // starts from the beginning.
            await CrossMediaManager.Current.SeekTo(TimeSpan.Zero);

            // Autoplay runs when the saved preference is "1" or PlayAll is set. On iOS, finishing
            // the last lecture, or finishing with no autoplay, sets LectureStatusCompletedIOS,
            // which makes the next PlayAudio tap reload and restart the lecture. PlayNextLecture
            // is not awaited, so its errors are not observed here.
            if (Preferences.Get(Constants.kAutoPlayPreference, "0") == "1" || Constants.PlayAll)
            {
                if (LectureIdsList.IndexOf(Lecture.LectureId) == LectureIdsList.Count - 1)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        LectureStatusCompletedIOS = true;
                    }
                }
                PlayNextLecture();
            }
            else
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    LectureStatusCompletedIOS = true;
                }
            }


        }

        private async Task playDownloadedAudioAsync()
        {
            // Any current playback is stopped first. The file is looked up at
            // Constants.kLocalAudioPath under the lecture id followed by
            // Constants.kAudioFileFormat.
            Speed = "1x";

            if (CrossMediaManager.Current.IsPlaying())
            {
                await CrossMediaManager.Current.Stop();
            }

            var fileName = Lecture.LectureId.ToString() + Constants.kAudioFileFormat;
            var path = Path.Combine(Constants.kLocalAudioPath, fileName);
            var file = new Uri(path).AbsolutePath;
            if (File.Exists(path))
            {
                var currentMedia = await CrossMediaManager.Current.Extractor.CreateMediaItem(path);

                updatePlaySpeed();

                await CrossMediaManager.Current.Play(currentMedia);

                // Playback starts and is paused at once unless a play-now flag is set, so the
                // media item is loaded and can be sought to the bookmark while the user has not
                // pressed play.
                if (!LectureStatusCompletedIOS && !Constants.PlaySingle && !Constants.PlayAll)
                {
                    await CrossMediaManager.Current.Pause();
                    IsPlaying = false;
                }

                var lengthInSeconds = Utility.CheckIfLectureExpired(Lecture.LectureExpirationDateCrna, Lecture.LectureExpirationDate) == true ?
                    "0" : UserAttributes.Instance.IsCRNAUser == true ? Lecture.LectureCreditsCrna : Lecture.LectureCredits;

                SetLectureCredits(lengthInSeconds);
                SetLectureName(Lecture.LectureName);

                var downloadedLecture = await App.Database.GetLectureAsyncById(Lecture.LectureId);
                if (downloadedLecture != null)
                {
                    Analytics.TrackEvent("Player_AudioPlaying_DownloadedFile");
                    // Position and length come from the local database row, not from Lecture: its
                    // saved bookmark is the resume point, and its LectureLength becomes Duration
                    // and Maximum.
                    await CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(downloadedLecture.Bookmark));
                    this.position = TimeSpan.FromSeconds(downloadedLecture.Bookmark);
                    TimeSpan length = TimeSpan.FromSeconds(downloadedLecture.LectureLength);
                    this.Duration = length;
                    this.Maximum = this.Duration.TotalSeconds;
                    enableNextLecture = true;
                }
                else
                {
                    // If the database row is missing, the method returns with IsBusy and
                    // AccordianEnable unchanged and enableNextLecture still false.
                    return;
                }
            }
            else
            {
                // With no downloaded file there is nothing to play: the member is told, and can
                // move on to another lecture.
                IsBusy = false;
                enableNextLecture = true;
                await Utility.ShortAlert(AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage);
                return;
            }

            // Artwork is applied only when online.
            if (InternetConnectivity.Instance.IsConnected)
            {
                await SetDisplayImage();
            }

            IsBusy = false;
            AccordianEnable = true;
        }

        private async Task PlayMusicAsync(string audioUrl, TimeSpan lectureBookmark, bool isSample)
        {
            // Streams a URL. The playing flags are set before Play returns, so both play buttons
            // show the playing state. The isSamplePlaying field and the IsSamplePlaying property
            // are both set, the property to raise the icon notice. Streaming also enables the mini
            // player.
            Speed = "1x";
            IsPlaying = true;
            isSamplePlaying = true;
            IsSamplePlaying = true;
            IsMiniPlayerEnabled = true;

            updatePlaySpeed();

            await CrossMediaManager.Current.Play(audioUrl);
            MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = true;
            // This is the same load-then-pause pattern as the downloaded path (a sample plays at
            // once). The seek to the bookmark runs after it, so the position is correct before the
            // user presses play.
            if (!isSample && !LectureStatusCompletedIOS && !Constants.PlaySingle && !Constants.PlayAll)
            {
                await CrossMediaManager.Current.Pause();
                IsPlaying = false;
            }

            if (lectureBookmark.TotalSeconds > 0)
            {
                await CrossMediaManager.Current.SeekTo(lectureBookmark);
                position = lectureBookmark;
            }

            IsBusy = false;
            AccordianEnable = true;
            enableNextLecture = true;

            Analytics.TrackEvent("Player_AudioPlaying");

            // A sample's Duration is fixed at 90 seconds whatever the stream's length, and a full
            // lecture uses LectureLength. Maximum then follows, ignoring a zero value.
            if (isSample)
            {
                this.Duration = TimeSpan.FromSeconds(90);
            }
            else if (Lecture != null)
            {
                this.Duration = TimeSpan.FromSeconds(Lecture.LectureLength);
            }

            this.Maximum = this.Duration.TotalSeconds;

            await SetDisplayImage();
        }

        private async Task SetDisplayImage()
        {
            // Replaces the artwork of the current queue item with a fixed remote icon. Clearing
            // IsMetadataExtracted lets UpdateMediaItem apply it. The queue must hold a current
            // item, which the calling play methods have just set.
            string url = "https://assets.example/icons/AppIcon.png";
            CrossMediaManager.Current.Queue.Current.IsMetadataExtracted = false;
            CrossMediaManager.Current.Queue.Current.DisplayImageUri = url;
            CrossMediaManager.Current.Queue.Current.ImageUri = url;
            await CrossMediaManager.Current.Extractor.UpdateMediaItem(CrossMediaManager.Current.Queue.Current);
        }

        private async void PauseSampleAudio()
        {
            // Main play and pause toggle for the lecture. When playing, it pauses and saves the
            // current position as the bookmark: the server bookmark, playlist last-played and the
            // progress message when online, and the local database in every case.
            if (isPlaying)
            {
                await CrossMediaManager.Current.Pause();
                IsPlaying = false;
                MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = false;

                var currentDuration = CrossMediaManager.Current.Position.TotalSeconds;


                try
                {

                    if (InternetConnectivity.Instance.IsConnected)
                    {
                        await _mobileApi.SetBookmark(new BookmarkRequest
                        {
                            Bookmark = (int)currentDuration,
                            Lecture = Lecture.LectureId
                        });

                        if (Lecture.PlaylistID != null && Lecture.PlaylistID.Length > 0)
                            await _mobileApi.SetLastPlayed(new PlaylistLastUpdatedRequest
                            {
                                PlaylistId = Int32.Parse(Lecture.PlaylistID),
                                LectureId = Lecture.LectureId
                            });

                        MessagingCenter.Send(this, Constants.kUpdateProgress, Lecture);
                    }

                    await App.Database.UpdateLectureBookmarkAsync(Lecture.LectureId, (int)currentDuration,
                            !InternetConnectivity.Instance.IsConnected);

                }
                catch (Exception ex)
                {
                    ex.AnalyticsLogError("Error while updating lecture bookmark to zero once lecture finished listening");
                }
            }
            else if (Device.RuntimePlatform == Device.iOS && LectureStatusCompletedIOS)
            {
                // On iOS after the lecture finished, the tap reloads it from the start: the
                // downloaded file for a full lecture, otherwise the stored private URL from 0
                // seconds. The flag is cleared only after that reload returns.
                var downloadedLecture = await App.Database.GetLectureAsyncById(Lecture.LectureId);
                if (downloadedLecture != null && !IsSampleAudio)
                {
                    await playDownloadedAudioAsync();
                }
                else
                {
                    await PlayMusicAsync(new Uri(AudioUrlResponse.privateUrl).ToString(), TimeSpan.Zero, IsSampleAudio);
                }
                LectureStatusCompletedIOS = false;
            }
            else
            {
                // Otherwise playback resumes; on iOS the speed label is applied again after
                // resuming.
                await CrossMediaManager.Current.Play();
                IsPlaying = true;

                if (Device.RuntimePlatform == Device.iOS)
                    updatePlaySpeed();

                MiniAudioPlayerViewModel.GetMiniAudioPlayer().IsPlaying = true;
            }
        }

        private async void CloseSampleAudio()
        {
            // Stops the shared player and navigates one level back in the Shell stack.
            await CrossMediaManager.Current.Stop();
            await Shell.Current.GoToAsync("..");
        }

        private async void PlayPauseSampleAudio()
        {
            // Toggles the sample using isSamplePlaying, which PlayMusicAsync set true when the
            // sample started. Pausing a sample also marks the mini player as enabled.
            if (isSamplePlaying)
            {
                await CrossMediaManager.Current.Pause();
                IsSamplePlaying = false;
                IsMiniPlayerEnabled = true;
                var currentDuration = CrossMediaManager.Current.Position.TotalSeconds;
            }
            else
            {
                await CrossMediaManager.Current.Play();
                IsSamplePlaying = true;
            }
        }

        /// <summary>
        /// Public flag set on iOS when a lecture has finished (see Current_MediaItemFinished).
        /// While it is set, playback setup skips the initial pause, and PauseSampleAudio treats the
        /// next tap as a restart and clears it.
        /// </summary>
        public bool LectureStatusCompletedIOS;

        private AccreditationTestDto _preTest;

        private AccreditationTestDto _postTest;

        private TestEvaluation _testEvaluation;

        private bool isPreTestSubmitAllowed;

        private bool isPostTestSubmitAllowed;

        private bool isPostTestSaveButtonVisible;

        private bool isPostTestSubmitButtonVisible;

        private bool isPostTestRetakeButtonVisible;

        private bool isPostTestRetakeCommandExecuted;

        private SelectionMode postTestSelectionMode;

        private int postTestAttemptId;

        private bool isEvaluationHeaderVisible = false;

        private bool isEvaluationFooterVisible = false;

        private bool evaluationThankyouVisible = false;

        private bool isCRNAHeaderVisible = false;

        /// <summary>
        /// Filled from the ProfDesign claim in InitPlay. Several branches consult
        /// UserAttributes.Instance.IsCRNAUser instead, so the two can disagree when the claim and
        /// that attribute differ.
        /// </summary>
        private bool isCRNAUser = false;

        private string fullName;

        private bool testScrollEnable = true;
    }
}
