/*
 * A Xamarin.Forms view cell whose layout is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchStateRequirementsCell : ViewCell
    {
        public SearchStateRequirementsCell()
        {
            // Builds the views declared in the XAML; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
