/*
 * Backs a password-retrieval page whose cancel command ignores its parameter and navigates to the
 * LoginInfoPage route.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{

    public class PasswordRetrievalViewModel : BaseViewModel
    {
        public PasswordRetrievalViewModel()
        {
            btn_Cancel_Clicked = new Command(async obj => { await ClickCancel(obj); });
        }
        public Command btn_Cancel_Clicked { get; }
        private async Task ClickCancel(object obj)
        {
            await Shell.Current.GoToAsync("LoginInfoPage");
        }
    }
}
