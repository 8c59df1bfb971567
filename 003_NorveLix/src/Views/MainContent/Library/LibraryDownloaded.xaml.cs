/*
 * Code-behind for a compiled XAML page whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LibraryDownloaded : ContentPage
    {
        public LibraryDownloaded()
        {
            InitializeComponent();
        }
    }
}
