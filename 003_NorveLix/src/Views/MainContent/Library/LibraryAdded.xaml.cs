/*
 * Displays a content page whose constructor only loads its compiled XAML layout, adding no
 * behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LibraryAdded : ContentPage
    {
        public LibraryAdded()
        {
            InitializeComponent();
        }
    }
}
