/*
 * Resource dictionary of label styles, compiled from its XAML at build time and loaded on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelStyles : ResourceDictionary
    {
        public LabelStyles()
        {
            // Fills this dictionary from the compiled XAML; without this call it holds no styles.
            InitializeComponent();
        }
    }
}
