using System.Threading.Tasks;

namespace NorveLix.Services.Identity
{
    /// <summary>
    /// Signs the member in with an identity provider and checks their registration.
    /// </summary>
    public interface IIdentityService
    {
        Task Authenticate();

        Task<bool> VerifyRegistration();
    }
}
