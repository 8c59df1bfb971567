// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider: the vendor's licence registration. No
// licence exists here, so registering one records nothing and unlocks nothing.
using System;

namespace Syncfusion.Licensing
{
    /// <summary>
    /// Takes the app's licence key at start-up.
    /// </summary>
    public static class SyncfusionLicenseProvider
    {
        /// <summary>
        /// Accepts a licence key and keeps none of it: the stand-in controls have nothing to unlock.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
            if (licenseKey == null)
            {
                throw new ArgumentNullException(nameof(licenseKey));
            }
        }
    }
}
