/*
 * The IMobileApi singleton is created on first resolution and reused after that. Its HTTP handler
 * resolves that same client through the provider, and any request that needs authorization reads
 * the bearer token from secure storage when it is sent.
 */
using System;
using System.Net.Http;
using ApiSDK;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.CustomPowerAuth.PowerAuthRefit;
using Refit;
using Xamarin.Essentials;

namespace NorveLix.Services.MD_API_Services
{
    /// <summary>
    /// Builds the app's services: the server client IMobileApi, at the address the setting
    /// NORVELIX_API_URL names (else Constants.EnvironmentUrl), with the stored bearer token.
    /// </summary>
    public static class ApiServices
    {
        public static IServiceProvider BuildServiceProvider()
        {
            var services = new ServiceCollection();
            services.AddSingleton<IMobileApi>(provider =>
            {
                string baseUrl = Environment.GetEnvironmentVariable("NORVELIX_API_URL") ?? Constants.EnvironmentUrl;
                // The handler gets a function rather than the client, because the client is still
                // being built here; calling the function later returns the same singleton.
                var httpClient = new HttpClient(new AuthenticatedHttpClientHandler(() => provider.GetService<IMobileApi>()))
                {
                    BaseAddress = new Uri(baseUrl)
                };
                var settings = new RefitSettings
                {
                    AuthorizationHeaderValueGetter = async (request, cancellationToken) => await SecureStorage.GetAsync(Constants.kToken) ?? string.Empty
                };
                return RestService.For<IMobileApi>(httpClient, settings);
            });
            return services.BuildServiceProvider();
        }
    }
}
