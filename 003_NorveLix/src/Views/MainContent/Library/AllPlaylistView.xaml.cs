/*
 * Defines a Xamarin.Forms list cell whose layout comes from compiled XAML, built in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllPlaylistView : ViewCell
    {
        public AllPlaylistView()
        {
            InitializeComponent();
        }
    }
}
