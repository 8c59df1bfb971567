/*
 * Code-behind for a XAML resource dictionary that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditorStyles : ResourceDictionary
    {
        public EditorStyles()
        {
            // Loads the entries declared in the paired XAML into this dictionary.
            InitializeComponent();
        }
    }
}
