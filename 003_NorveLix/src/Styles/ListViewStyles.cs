/*
 * Registers one keyed style for Syncfusion's SfListView in a resource dictionary built in code
 * rather than in XAML, so a list opts in by referencing the "TransparentSelectionListView" key.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ListViewStyles : ResourceDictionary
    {
        public ListViewStyles ()
		{
            // The style has a key, so it is explicit: it applies only to list views whose Style is
            // set to this key, not to every SfListView.
            this.Add("TransparentSelectionListView", new Style(typeof(Syncfusion.ListView.XForms.SfListView))
            {
                Setters =
                {
                    new Setter
                    {
                       // A DynamicResource is looked up by key when applied and follows later
                       // changes to "Gray-Bg", so that key must be reachable in the app's
                       // resources for the color to take effect.
                       Property = VisualElement.BackgroundColorProperty,
                       Value = new DynamicResource("Gray-Bg")
                    },
                    new Setter
                    {
                        Property = Syncfusion.ListView.XForms.SfListView.FocusBorderThicknessProperty,
                        Value = new Thickness(0)
                    },
                    new Setter
                    {
                        Property = Syncfusion.ListView.XForms.SfListView.SelectionBackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Syncfusion.ListView.XForms.SfListView.IsScrollBarVisibleProperty,
                        Value = false
                    },
                    new Setter
                    {
                        Property = Syncfusion.ListView.XForms.SfListView.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    }
                }
            });
        }
    }
}
