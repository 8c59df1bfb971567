/*
 * A Xamarin.Forms list cell whose layout comes from its compiled XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchSpecialtyTopicCell : Xamarin.Forms.ViewCell
    {
        public SearchSpecialtyTopicCell()
        {
            // Builds the XAML layout; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
