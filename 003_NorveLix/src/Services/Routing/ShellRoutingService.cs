/*
 * Implements routing through the current Xamarin.Forms Shell: navigating by route string, popping
 * the navigation stack, or popping the modal stack.
 */
using Xamarin.Forms;
using System.Threading.Tasks;

namespace NorveLix.Services.Routing
{
    public class ShellRoutingService : IRoutingService
    {
        public ShellRoutingService()
        {
        }

        public Task NavigateTo(string route) => Shell.Current.GoToAsync(route);

        public Task GoBack() => Shell.Current.Navigation.PopAsync();
        public Task GoBackModal() => Shell.Current.Navigation.PopModalAsync();
    }
}
