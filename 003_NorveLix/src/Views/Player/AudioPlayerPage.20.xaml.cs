/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using NorveLix.Models;
using NorveLix.PageModels.Player;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AudioPlayerPage : ContentPage
	{
		public AudioPlayerPage ()
		{
			// Builds the controls declared in the page's XAML; without this call the page shows
			// nothing.
			InitializeComponent ();
		}
	}
}
