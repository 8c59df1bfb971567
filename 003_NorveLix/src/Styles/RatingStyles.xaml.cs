/*
 * A resource dictionary filled from compiled XAML, with all its members kept through linking.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingStyles : ResourceDictionary
    {
        public RatingStyles()
        {
            // Without this call the dictionary holds none of its XAML-defined resources.
            InitializeComponent();
        }
    }
}
