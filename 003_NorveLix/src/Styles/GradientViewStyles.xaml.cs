/*
 * Code-behind for a resource dictionary whose entries come from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class GradientViewStyles : ResourceDictionary {
    public GradientViewStyles() {
      // Loads the XAML-defined entries; without this call the dictionary stays empty.
      this.InitializeComponent();
    }
  }
}
