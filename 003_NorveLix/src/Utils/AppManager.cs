/*
 * Identifies which app build is running. A lazily created single instance reads the app name once
 * from Utility.GetExecutingApp, and two flags compare that name case-insensitively against fixed
 * names so callers can branch per app.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Utils
{
    public class AppManager
    {
        private static AppManager _instance;
        private string _appName;
        public string AppName
        {
            get
            {
                return _appName;
            }
        }
        public bool IsPrisaNexClinicalPulseApp {
            get
            {
                if (this.AppName.Equals("PrisanexClinicalPulse", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                return false;
            } }
        public bool IsBelneLioApp
        {
            get
            {
                if (this.AppName.Equals("BelneLio", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                return false;
            }
        }

        private AppManager()
        {
            // The name is read once here, so AppName and both flags stay fixed for the life of the
            // process.
            _appName = Utility.GetExecutingApp();
        }

        public static AppManager Instance
        {
            get
            {
                
                // The first access creates the instance, and every later access returns that same
                // object.
                if (_instance ==null)
                {
                    _instance = new AppManager();
                    return _instance;
                }
  
                return _instance;

            }
        }

    }
}
