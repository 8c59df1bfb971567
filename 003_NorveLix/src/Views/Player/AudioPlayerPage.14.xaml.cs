/*
 * A Xamarin.Forms page whose only code builds its layout from the compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ApiSDK.Models;
using NorveLix.ViewModels;
using Xamarin.Essentials;
using MediaManager;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioPlayerPage : ContentPage
    {
        public AudioPlayerPage()
        {
            // Creates the XAML-declared controls; it must run before any named element is used.
            InitializeComponent();
        }
    }
}
