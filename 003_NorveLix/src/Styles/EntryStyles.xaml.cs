/*
 * Code-behind for a XAML resource dictionary that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntryStyles : ResourceDictionary
    {
        public EntryStyles()
        {
            // Without this call, none of the resources declared in the XAML are added.
            InitializeComponent();
        }
    }
}
