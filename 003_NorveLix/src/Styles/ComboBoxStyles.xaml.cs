/*
 * Code-behind for a XAML resource dictionary, compiled ahead of time, with its members kept
 * through linking.
 */
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ComboBoxStyles : ResourceDictionary
    {
        public ComboBoxStyles()
        {
            // Loads the entries declared in the paired XAML; without this call the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}
