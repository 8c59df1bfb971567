using ApiSDK.Features;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Utils
{
    /// <summary>
    /// Singleton caching the remote feature list for the current app version. The list is fetched
    /// again on first use, after logout, or once three hours have passed.
    /// </summary>
    public class FeaturesManager
    {
        private static ApiSDK.IMobileApi _mobileApi = App.ServiceProvider.GetService<ApiSDK.IMobileApi>();

        private AppFeatures _appFeature;
        public AppFeatures AppFeature { get { return _appFeature; } set { _appFeature = value; } }

        /// <summary>
        /// Three hours is 10,800 seconds; it is compared against Unix-second timestamps.
        /// </summary>
        private readonly TimeSpan CacheTimeSpan = new TimeSpan(3, 0, 0);
        /// <summary>
        /// Starts true so the first request fetches even though the timestamp below already holds
        /// the current time.
        /// </summary>
        private bool _isupdated = true;
        private long _featuresLastFetchedtimeStamp = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();

        // private to prevent direct instantiation.
        // call FeaturesManager.Instance to access
        private FeaturesManager() {
            setupSubscribers();  
        }

        private void setupSubscribers() {
            // A "LogOut" message from any ContentPage clears the cache, so features are fetched
            // again for the next user.
            MessagingCenter.Subscribe<ContentPage>(this, "LogOut", (sender) =>
            {
                Instance._isupdated = true;
                Instance._appFeature = null;
            });
        }
        private static FeaturesManager _instance = null;

        public static FeaturesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FeaturesManager();
                    return _instance;
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns false in several cases: a tag that does not split into exactly two parts, no
        /// fetched features, a missing Features property or list, or an unknown feature name. An
        /// unknown group name ends in the catch and also returns false.
        /// </summary>
        public async Task<bool> IsFeatureEnabled(string featureGroup) {
            try {
                
                    AppFeatures fts = await GetAppFeaturesAsync();
                    //Assumes a featureTag like groupname:featurename (case insensitive) where groupname is matched to the object's name on the grouup level
                    //and featurename is matched to the feature list on the Feature object level.i.e. supplying tag 'preview:library' will evaluate the Preview feature
                    //class (Libarary must exist in featurelist and must be enabled for this call to return true)
                    //groupname is the property name of the group e.g.Preview

                    var featureComponents = featureGroup.Split(':');
                    if (featureComponents.Length != 2) { return false; }
                    var groupName = featureComponents[0];
                    var featureName = featureComponents[1];
                    if (fts != null) {
                    Type type = typeof(AppFeatures);
                    //Get the general object AppFeatures property named groupName (case insensitive)
                    PropertyInfo groupProperty = type.GetProperties().FirstOrDefault(p => string.Equals(p.Name, groupName, StringComparison.OrdinalIgnoreCase));
                    // Get the type of the specific group e.g. Preview
                    var groupType = type.GetProperty(groupProperty.Name).GetValue(fts).GetType();
                    //Now get the actual e.g. Preview object
                    var groupObject = Convert.ChangeType(type.GetProperty(groupProperty.Name).GetValue(fts), type.GetProperty(groupProperty.Name).GetValue(fts).GetType());
                    //Within the group object, find the Features Property (List of Feature Objects) case insensitive
                    PropertyInfo featureProperty = groupType.GetProperties().FirstOrDefault(p => string.Equals(p.Name, "Features", StringComparison.OrdinalIgnoreCase));
                    if (featureProperty != null) {
                        // The cast requires the group's Features property to be a List<Feature>.
                        var features = (System.Collections.Generic.List<Feature>)groupType.GetProperty(featureProperty.Name).GetValue(groupObject);
                        if (features != null) {
                            var feature = features.FirstOrDefault(f => string.Equals(f.Name, featureName, StringComparison.OrdinalIgnoreCase));
                            return feature == null ? false : feature.IsEnabled;
                            }
                        }
                    }
                
            }catch (Exception ex) {
                ex.AnalyticsLogError("Error resolving App Feature");
            }
            return false;
        }

        /// <summary>
        /// On a failed fetch this returns null without touching AppFeature, _isupdated or the
        /// timestamp, so the next call tries again.
        /// </summary>
        public async Task<AppFeatures> GetAppFeaturesAsync()
        {
            try
            {
                if (AppFeature == null || _isupdated || isCacheTimeElapsed(_featuresLastFetchedtimeStamp))
                {
                    AppFeature = await _mobileApi.GetAppFeatures(VersionTracking.CurrentVersion);
                    _isupdated = false;
                    _featuresLastFetchedtimeStamp = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
                    return AppFeature;
                }
                else { _isupdated = false; return await Task.FromResult(AppFeature); }
            } catch (Exception ex)
                { ex.AnalyticsLogError($"Error fetching App Features"); return null; }
        }

        private bool isCacheTimeElapsed(long cachebeginTimeStamp)
        {
            try
            {
                
                // Example: fetched at 1,000,000 s and now 1,010,801 s gives 10,801 > 10,800, so
                // the cache has expired.
                if (new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds() - cachebeginTimeStamp > CacheTimeSpan.TotalSeconds)
                { return true; };
                return false;
            }
            catch (Exception ex) { ex.AnalyticsLogError("Error evaluating if cache elapsed"); return false; }
        }
    }

}
