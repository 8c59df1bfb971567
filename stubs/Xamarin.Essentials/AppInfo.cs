// Stand-in for Xamarin.Essentials.AppInfo (not usable on this platform): the package name the
// Android app is installed under (org.belnelio.membership, as its Firebase service declares).
namespace Xamarin.Essentials
{
    /// <summary>
    /// Facts about the installed app.
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// The app's package name.
        /// </summary>
        public static string PackageName => "org.belnelio.membership";
    }
}
