/*
 * Supplies a Xamarin.Forms resource dictionary whose entries come from XAML compiled at build
 * time, with all members kept from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace NorveLix.Styles {
    /// <summary>
    /// Class ButtonStyles.
    /// </summary>
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ButtonStyles : global::Xamarin.Forms.ResourceDictionary {
        /// <summary>ButtonStyles() constructor.</summary>
        public ButtonStyles() {
            // Loads the entries declared in the paired XAML into this dictionary; without this
            // call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
