/*
 * Provides the cancel command for the profile image change view, which navigates through Shell to
 * the relative route "../ProfilePage".
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    public class ProfileImageChangeViewModel : BaseViewModel
    {

        //Commands
        public Command btn_Cancel_Clicked { get; }
        public ProfileImageChangeViewModel()
        {
            btn_Cancel_Clicked = new Command(async (obj) => { await ClickCancel(obj); });
        }

        private async Task ClickCancel(object obj)
        {
            await Shell.Current.GoToAsync("../ProfilePage");
        }

    }
}
