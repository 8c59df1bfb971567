using System.Threading.Tasks;

namespace NorveLix.Services.Routing
{
    /// <summary>
    /// Navigates between the app's pages by route.
    /// </summary>
    public interface IRoutingService
    {
        Task NavigateTo(string route);

        Task GoBack();

        Task GoBackModal();
    }
}
