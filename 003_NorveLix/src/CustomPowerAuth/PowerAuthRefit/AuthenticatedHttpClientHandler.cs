using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ApiSDK;
using ApiSDK.Authentication;
using NorveLix.Services;
using NorveLix.Utils;
using Xamarin.Essentials;

namespace NorveLix.CustomPowerAuth.PowerAuthRefit
{
    /// <summary>
    /// Sends the server calls; when the server answers 401, swaps the stored tokens once through
    /// Refresh and sends the call again with the new access token. A refused refresh signs the
    /// member out.
    /// </summary>
    public class AuthenticatedHttpClientHandler : DelegatingHandler
    {
        readonly Func<IMobileApi> _mobileApi;

        readonly SemaphoreSlim _refreshing = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The client whose Refresh renews the tokens is handed in lazily, as it is built on this handler.
        /// </summary>
        public AuthenticatedHttpClientHandler(Func<IMobileApi> mobileApi) : base(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.All })
        {
            _mobileApi = mobileApi;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            string path = request.RequestUri.AbsolutePath;
            if (response.StatusCode != HttpStatusCode.Unauthorized || path.EndsWith("/Refresh", StringComparison.OrdinalIgnoreCase)
                || path.EndsWith("/Login", StringComparison.OrdinalIgnoreCase) || path.EndsWith("/LogOut", StringComparison.OrdinalIgnoreCase))
            {
                return response;
            }
            await _refreshing.WaitAsync(cancellationToken);
            try
            {
                // Calls that failed together refresh once: a call that finds the tokens already
                // swapped by another is sent again with the new access token.
                string token = await SecureStorage.GetAsync(Constants.kToken);
                if (token == null || token == request.Headers.Authorization?.Parameter)
                {
                    string refreshToken = await SecureStorage.GetAsync(Constants.kRefreshToken);
                    if (string.IsNullOrEmpty(refreshToken))
                    {
                        return response;
                    }
                    var refreshed = await _mobileApi().Refresh(new RefreshTokenRequest { Token = token, RefreshToken = refreshToken });
                    if (!refreshed.IsSuccessStatusCode || refreshed.Content?.Token == null)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(Utility.HandleUnautorizedError);
                        return response;
                    }
                    token = refreshed.Content.Token;
                    await SecureStorage.SetAsync(Constants.kToken, token);
                    await SecureStorage.SetAsync(Constants.kRefreshToken, refreshed.Content.RefreshToken);
                }
                var retry = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
                foreach (var header in request.Headers)
                {
                    retry.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                retry.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                response.Dispose();
                return await base.SendAsync(retry, cancellationToken);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorFetchingRefreshToken);
                return response;
            }
            finally
            {
                _refreshing.Release();
            }
        }
    }
}
