/*
 * Declares a view model that adds nothing to BaseViewModel.
 */
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    public class TouchIdViewModel: BaseViewModel
    {
        public TouchIdViewModel()
        {

        }
    }
}
