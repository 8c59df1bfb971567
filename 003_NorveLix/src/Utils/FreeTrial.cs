using System;
using System.Threading.Tasks;
using ApiSDK;
using NorveLix.Services;
using Microsoft.Extensions.DependencyInjection;

namespace NorveLix.Utils
{
    /// <summary>
    /// The signed-in member's free trial, as the server tells it: whether they are on it and whether
    /// they may still take a post-test.
    /// </summary>
    public class FreeTrial
    {
        public static FreeTrial Instance { get; } = new FreeTrial();

        public bool IsFreeTrial { get; set; }

        public bool IsUserEligibleForPost { get; set; }

        /// <summary>
        /// Asks the server for the trial state of the member who just signed in.
        /// </summary>
        public static async void Initialize()
        {
            try
            {
                var api = App.ServiceProvider.GetService<IMobileApi>();
                var trial = await api.FreeTrial();
                Instance.IsFreeTrial = trial.IsSuccessStatusCode && trial.Content;
                var eligible = await api.UserEligibleForPostTest(AppManager.Instance.AppName);
                Instance.IsUserEligibleForPost = eligible.IsSuccessStatusCode && eligible.Content;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorFreeTrailInit);
            }
        }
    }

    /// <summary>
    /// Stages of a lecture purchase.
    /// </summary>
    public enum PurchaseStatusType
    {
        started,
        Completed,
        Failed
    }

    /// <summary>
    /// The store ids of the lectures (lecture product id to store id) and the store's products by id.
    /// </summary>
    public class IAPProductIdentfiers
    {
        public System.Collections.Generic.Dictionary<string, string> InAppProductIdentifier { get; set; } = new System.Collections.Generic.Dictionary<string, string>();

        public System.Collections.Generic.Dictionary<string, Plugin.InAppBilling.InAppBillingProduct> InAppBillingMapping { get; set; } = new System.Collections.Generic.Dictionary<string, Plugin.InAppBilling.InAppBillingProduct>();
    }

    /// <summary>
    /// The store ids per platform, as the embedded identifiers file lists them.
    /// </summary>
    public class InAppIdentifiers
    {
        public System.Collections.Generic.Dictionary<string, string> IosIdentifiers { get; set; }

        public System.Collections.Generic.Dictionary<string, string> AndroidIdentifiers { get; set; }
    }

    /// <summary>
    /// Feature tags ("group:feature") the app asks FeaturesManager about.
    /// </summary>
    public static class AppFeatureConstants
    {
        public const string IsPushNotificationEnabled = "Profile:PushNotification";
    }
}
