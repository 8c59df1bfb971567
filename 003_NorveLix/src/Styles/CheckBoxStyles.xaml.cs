/*
 * Code-behind for a XAML resource dictionary that is compiled at build time and kept whole by the
 * linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles {
	[global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class CheckBoxStyles : global::Xamarin.Forms.ResourceDictionary {
		
		public CheckBoxStyles() {
			// Loads the entries from the paired XAML, without which the dictionary stays empty.
			this.InitializeComponent();
		}
	}
}
