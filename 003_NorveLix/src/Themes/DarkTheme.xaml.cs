using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Themes
{
    /// <summary>
    /// The colours, sizes and glyphs of the dark look.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
