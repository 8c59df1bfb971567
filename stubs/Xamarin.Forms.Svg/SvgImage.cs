// Stand-in for Xamarin.Forms.Svg.Droid.SvgImage (Xamarin.Forms.Svg.Droid): Init() is where the
// Android renderer for SVG images would be set up; the headless platform draws no images, so
// there is nothing to set up.
namespace Xamarin.Forms.Svg.Droid
{
    /// <summary>
    /// Android side of SVG images.
    /// </summary>
    public static class SvgImage
    {
        /// <summary>
        /// Sets up SVG drawing on Android (MainActivity calls it after Forms.Init); nothing to do
        /// on the headless platform, which renders no images.
        /// </summary>
        public static void Init()
        {
        }
    }
}
