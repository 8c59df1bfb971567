/*
 * Compiled XAML page code-behind whose constructor only builds the page from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Library
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LibraryLastPlayed : ContentPage
    {
		public LibraryLastPlayed()
        {
			InitializeComponent ();
        }
	}
}
