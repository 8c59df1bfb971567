/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CDTestingIssuePage : ContentPage
	{
		public CDTestingIssuePage ()
		{
			// Builds the XAML-defined controls, so it must run before they are used.
			InitializeComponent ();
		}
	}
}
