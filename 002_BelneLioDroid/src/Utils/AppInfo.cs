using System.Linq;
using NorveLix.Interfaces;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="AppInfo" />.
    /// </summary>
    public class AppInfo : IAppInfo
    {
        /// <summary>
        /// The AppName.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public string AppName()
        {
            // For an assembly named "A.B.C" this returns "A"; a name without dots is returned
            // whole.
            var FullName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            return FullName.Split('.').ToList().FirstOrDefault();
        }
    }
}
