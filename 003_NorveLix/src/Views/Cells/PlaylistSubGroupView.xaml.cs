/*
 * Code-behind for a Xamarin.Forms list cell whose layout is declared in XAML and compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ApiSDK.Playlists.Models;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaylistSubGroupView : ViewCell
    {
        public PlaylistSubGroupView()
        {
            // Builds the XAML-declared view tree; named elements are unavailable until this runs.
            InitializeComponent();
        }
    }
}
