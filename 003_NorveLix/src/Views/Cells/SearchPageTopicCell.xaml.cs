/*
 * Code-behind for a Xamarin.Forms list cell whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPageTopicCell : ViewCell
    {
        public SearchPageTopicCell()
        {
            // Builds the XAML-declared content, which must exist before any access to it.
            InitializeComponent();
        }
    }
}
