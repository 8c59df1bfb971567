/*
 * Keeps one shared copy of the user's LCP trial status, fetched from the mobile API and served
 * from memory for up to three hours. GetTrialStatus fetches again when nothing is cached or the
 * last fetch is older than that. A "LogOut" message from any ContentPage clears the cached
 * response, so the next call fetches anew.
 */
using ApiSDK;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorveLix.Utils
{
    public class LCPTrialStatus
    {
        private static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();

        private static LCPTrialStatus _instance = null;

        public  LCPTrialStatusResponse LCPTrialStatusResponse
        {
            get
            {
                return _lCPTrialStatusResponse;
            }
            set
            {
                _lCPTrialStatusResponse = value;
            }
        }
        /// <summary>
        /// Three hours, which is 10800 seconds in the elapsed check.
        /// </summary>
        private readonly TimeSpan CacheTimeSpan = new TimeSpan(3, 0, 0);
        private LCPTrialStatusResponse _lCPTrialStatusResponse;
        private bool _isupdated = true;
       
        /// <summary>
        /// Set at construction time, but the null check in GetTrialStatus forces the first fetch
        /// anyway.
        /// </summary>
        private long _lcpTrialStatusLastFetchedtimeStamp =  new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
        private LCPTrialStatus()
        {
            setupSubscribers();

        }
        private void setupSubscribers()
        {
            MessagingCenter.Subscribe<ContentPage>(this, "LogOut", (sender) =>
            {

                // Only the response is cleared; the timestamp stays, and the null test alone
                // triggers the refetch.
                Instance._lCPTrialStatusResponse = null;
            });
        }
        public static LCPTrialStatus Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LCPTrialStatus();
                    return _instance;
                }

                return _instance;
            }
        }

        public async Task<LCPTrialStatusResponse> GetTrialStatus()
        {
            if (LCPTrialStatusResponse == null || isCacheTimeElapsed(_lcpTrialStatusLastFetchedtimeStamp))
            {
                LCPTrialStatusResponse = await _mobileApi.LCPTrialStatus();
                _isupdated = false;
                _lcpTrialStatusLastFetchedtimeStamp = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
                return LCPTrialStatusResponse;
            }
            else
            {
                return await Task.FromResult(LCPTrialStatusResponse);
            }
        }

        private bool isCacheTimeElapsed(long cachebeginTimeStamp)
        {
            try
            {
                // Example: fetched at 1000 and now 11801 gives 10801 > 10800, so the cache has
                // elapsed. At 11800 the difference equals the limit and the cached value is still
                // used.
                if (new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds() - cachebeginTimeStamp > CacheTimeSpan.TotalSeconds)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                UtilityExtension.AnalyticsLogError(ex, "Error evaluating if cache elapsed");
                // A failure in the check counts as not elapsed, so the cached status keeps being
                // served.
                return false;
            }
        }
    }
}
