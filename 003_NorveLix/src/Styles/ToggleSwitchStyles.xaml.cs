using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using buttons = Syncfusion.XForms.Buttons;

namespace NorveLix.Styles
{
    // The partial class declaration allows this file to be combined with the generated
    // code from the XAML file, which contains the InitializeComponent() method.
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToggleSwitchStyles : ResourceDictionary
    {
        /// <summary>
        /// Colours come from ToggleOn, ToggleOff and ToggleThumb, which the app theme must define.
        /// </summary>
        public ToggleSwitchStyles()
        {
            // Loads ToggleSwitchStyle from the XAML; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
