using System.Collections.ObjectModel;
using System.Windows.Input;
using ApiSDK.MyLibrary;
using NorveLix.Fonts;
using NorveLix.Views.Player;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// The mini player shown under the tabs while a lecture is loaded: one shared instance, holding the
    /// player page so the mini player can reopen it, the lecture's name and the play/pause state.
    /// </summary>
    public class MiniAudioPlayerViewModel : BaseViewModel
    {
        private static MiniAudioPlayerViewModel _miniAudioPlayer;

        private static AudioPlayerPage _audioPlayerPage;

        private bool _isPlaying;

        private string _lectureName;

        /// <summary>
        /// Listens for the player's lecture changes.
        /// </summary>
        private MiniAudioPlayerViewModel()
        {
            PlayAudio = new Command(() =>
            {
                (_audioPlayerPage?.BindingContext as AudioPlayerPageViewModel)?.PlayAudio.Execute(null);
            });

            // The sample player has a view model of the same kind; its lecture is not the one in the player.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, string>(this, "update mini player lecture name", (sender, name) =>
            {
                if (!(sender is SampleAudioPlayerViewModel))
                {
                    LectureName = name;
                }
            });
        }

        /// <summary>
        /// The lectures of the player page last handed over.
        /// </summary>
        public static ObservableCollection<LibraryForSP> LecturesList { get; private set; }

        /// <summary>
        /// The lecture of the player page last handed over.
        /// </summary>
        public static LibraryForSP PlayingLecture { get; private set; }

        /// <summary>
        /// True while the player plays; changes the icon.
        /// </summary>
        public bool IsPlaying
        {
            get => _isPlaying;
            set
            {
                _isPlaying = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(PlayIcon));
            }
        }

        /// <summary>
        /// Name of the lecture in the player.
        /// </summary>
        public string LectureName
        {
            get => _lectureName;
            set
            {
                _lectureName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Glyph (WK-Icons font) of the play/pause button.
        /// </summary>
        public string PlayIcon => _isPlaying ? WKIconCode.Pause : WKIconCode.Play;

        /// <summary>
        /// Plays or pauses the player (the player page's own toggle, which saves the bookmark on pause).
        /// </summary>
        public ICommand PlayAudio { get; }

        /// <summary>
        /// Returns the shared mini player.
        /// </summary>
        public static MiniAudioPlayerViewModel GetMiniAudioPlayer()
        {
            if (_miniAudioPlayer == null)
            {
                _miniAudioPlayer = new MiniAudioPlayerViewModel();
            }

            return _miniAudioPlayer;
        }

        /// <summary>
        /// Returns the player page last handed over, or null.
        /// </summary>
        public static AudioPlayerPage GetAudioPlayerInstance()
        {
            return _audioPlayerPage;
        }

        /// <summary>
        /// Hands over the player page that plays now, with its lectures.
        /// </summary>
        public static void SetAudioPlayerInstance(AudioPlayerPage audioPlayerPage)
        {
            _audioPlayerPage = audioPlayerPage;
            var viewModel = audioPlayerPage?.BindingContext as AudioPlayerPageViewModel;
            LecturesList = viewModel?.Lectures;
            PlayingLecture = viewModel?.Lecture;
            if (viewModel != null)
            {
                GetMiniAudioPlayer().LectureName = viewModel.LectureName;
            }
        }
    }
}
