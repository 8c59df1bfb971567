/*
 * Builds one shared ResourceManager, once per type initialization, from a fixed base-name prefix
 * plus Utility.GetExecutingApp(), and looks strings up by key.
 */
using NorveLix.Utils;
using System.Reflection;
using System.Resources;

namespace NorveLix.Services.Resource
{
    public class ResourceService
    {
        public static readonly string ResourceId = "NorveLix.Resources.AppResources." + Utility.GetExecutingApp();
        public static readonly ResourceManager ResourceManager = new ResourceManager(ResourceId, typeof(App).GetTypeInfo().Assembly);

        /// <summary>
        /// ResourceManager.GetString returns null when the key is absent.
        /// </summary>
        public static string GetString(string key) => ResourceManager.GetString(key);
    }
}
