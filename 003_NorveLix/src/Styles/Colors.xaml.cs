/*
 * Code-behind for a second XAML-compiled resource dictionary, built the same way, whose entries
 * come only from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Colors : global::Xamarin.Forms.ResourceDictionary
    {

        public Colors()
        {
            // Generated from the XAML, this call fills the dictionary when it is constructed.
            this.InitializeComponent();
        }
    }
}
