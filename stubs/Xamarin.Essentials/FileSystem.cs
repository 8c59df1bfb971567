// Stand-in for Xamarin.Essentials.FileSystem (not usable on this platform): the app's cache and
// data folders, real folders under <temp>/<package name>/.
using System.IO;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's private folders; each is created when first asked for.
    /// </summary>
    public static class FileSystem
    {
        private static string Root => Path.Combine(Path.GetTempPath(), AppInfo.PackageName);

        /// <summary>
        /// Folder for data the app can rebuild.
        /// </summary>
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Root, "cache")).FullName;

        /// <summary>
        /// Folder for the app's own files.
        /// </summary>
        public static string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Root, "files")).FullName;

        /// <summary>
        /// Deletes both folders with their contents (used by <see cref="DeviceActions.Reset"/>).
        /// </summary>
        internal static void Clear()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
