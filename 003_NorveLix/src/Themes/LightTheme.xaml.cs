using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Themes
{
    /// <summary>
    /// The colours, sizes and glyphs of the light look.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
