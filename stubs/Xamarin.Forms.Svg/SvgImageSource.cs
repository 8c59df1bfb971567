// Stand-in for Xamarin.Forms.Svg.SvgImageSource (Xamarin.Forms.Svg): RegisterAssembly notes which
// assembly holds the app's embedded SVG resources (where an SVG source would be looked up). The
// app loads no SVG image anywhere, so nothing reads the list.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Svg
{
    /// <summary>
    /// Image source of embedded SVG resources.
    /// </summary>
    public class SvgImageSource
    {
        private static readonly object _lock = new object();
        private static readonly List<Assembly> _assemblies = new List<Assembly>();

        private SvgImageSource()
        {
        }

        /// <summary>
        /// Registers <paramref name="typeHavingResource"/> (the calling assembly when null) as
        /// holding SVG resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAssembly(Assembly typeHavingResource = null)
        {
            var assembly = typeHavingResource ?? Assembly.GetCallingAssembly();
            lock (_lock)
            {
                if (!_assemblies.Contains(assembly))
                {
                    _assemblies.Add(assembly);
                }
            }
        }
    }
}
