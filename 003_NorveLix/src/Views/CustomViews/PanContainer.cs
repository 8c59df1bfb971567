/*
 * Defines a Xamarin.Forms ContentView subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace NorveLix.Views.CustomViews
{
    public class PanContainer : ContentView
    {
        public PanContainer()
        {
            
        }
    }
}
