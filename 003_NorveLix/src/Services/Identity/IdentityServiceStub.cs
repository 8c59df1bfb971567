/*
 * Authenticate always throws NotImplementedException, while VerifyRegistration waits 1337
 * milliseconds and then always reports false.
 */
using System;
using System.Threading.Tasks;

namespace NorveLix.Services.Identity
{
    class IdentityServiceStub : IIdentityService
    {
        public Task Authenticate()
        {
            throw new NotImplementedException();
        }

        public async Task<bool> VerifyRegistration()
        {
            await Task.Delay(1337);
            return false;
        }
    }
}
