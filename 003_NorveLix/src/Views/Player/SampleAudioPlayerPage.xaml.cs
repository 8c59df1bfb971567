/*
 * Loads a lecture into a player page: StartPlaylingLecture stores it on the page and its view
 * model, asks the view model to fetch the lecture's data, then starts playback. The fetch reports
 * back through a callback, and only on success is the name label filled from the view model's
 * lecture.
 */
using ApiSDK.MyLibrary;
using NorveLix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SampleAudioPlayerPage : ContentPage
    {
        #region Properties
        public LibraryForSP lecture = new LibraryForSP();

        SampleAudioPlayerViewModel sampleAudioplayerviewmodel = new SampleAudioPlayerViewModel();
        #endregion



        #region Constructor

        public SampleAudioPlayerPage()
        {
            InitializeComponent();
            // Replaces the initializer's instance with the view model set as binding context, so
            // the page and its bindings share one object.
            sampleAudioplayerviewmodel = BindingContext as SampleAudioPlayerViewModel;
        }
        #endregion

        #region Lifecycle

        public void StartPlaylingLecture(LibraryForSP lectureToPlay, bool isSample = false)
        {
            lecture = lectureToPlay;

            sampleAudioplayerviewmodel.Lecture = lectureToPlay;

            GetLectureDataByID();
            sampleAudioplayerviewmodel.InitPlay(isSample);
        }

        void GetLectureDataByID()
        {
            sampleAudioplayerviewmodel.GetLectureDataByID(delegate (object result, bool success)
            {
                LoadLabels(success);
            });
        }

        void LoadLabels(bool isSuccess)
        {
            // On failure the label keeps whatever text it already had.
            if (isSuccess)
            {
                lblName.Text = sampleAudioplayerviewmodel.Lecture.LectureName;
            }
        }
        #endregion
    }
}
