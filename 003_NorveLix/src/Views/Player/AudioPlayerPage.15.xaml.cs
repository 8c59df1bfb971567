/*
 * Creates the audio player page from its compiled XAML, holding the supplied view model and its
 * SetRating member.
 */
using ApiSDK.Syncfusion;
using NorveLix.Core.ViewModels;
using NorveLix.Core.ViewModels.Cells;
using NorveLix.Views.ViewClasses;
using Syncfusion.SfRating.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Markup;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioPlayerPage : ContentPage
    {
        public AudioPlayerPage(AudioPlayerPageViewModel viewModel)
        {
            _viewModel = viewModel;
            _setRating = viewModel.SetRating;

            // Runs after both assignments, so the fields are already set while the XAML elements
            // load.
            InitializeComponent();
        }
    }
}
