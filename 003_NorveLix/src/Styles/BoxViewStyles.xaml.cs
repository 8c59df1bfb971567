/*
 * Code-behind for a XAML resource dictionary, compiled at build time and filled when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoxViewStyles : ResourceDictionary {
        public BoxViewStyles() {
            // Loads the dictionary's entries from its XAML markup.
            InitializeComponent();
        }
    }
}
