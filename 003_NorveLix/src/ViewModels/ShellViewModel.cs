using System;
using System.Threading.Tasks;
using NorveLix.Services;
using NorveLix.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// The shell's own actions: signing out.
    /// </summary>
    public class ShellViewModel : BaseViewModel
    {
        /// <summary>
        /// Signs the member out: ends the session on the server, tells the app's caches and the player,
        /// empties the mini player, forgets the tokens, shows the login page and renews the main tabs.
        /// </summary>
        public async Task LogOut()
        {
            try
            {
                await _mobileApi.LogOut();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorLogout);
            }
            MessagingCenter.Send(Shell.Current?.CurrentPage as ContentPage ?? new ContentPage(), Constants.kLogOut);
            // The mini player keeps no lecture of this member for the next one.
            MiniAudioPlayerViewModel.SetAudioPlayerInstance(null);
            MiniAudioPlayerViewModel.GetMiniAudioPlayer().LectureName = null;
            SecureStorage.Remove("isLogged");
            SecureStorage.Remove(Constants.kToken);
            SecureStorage.Remove(Constants.kRefreshToken);
            await Shell.Current.GoToAsync("//login");
            ((AppShell)Shell.Current).RenewMainTabs();
        }
    }
}
