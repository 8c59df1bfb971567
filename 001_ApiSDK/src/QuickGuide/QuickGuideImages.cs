/*
 * Holds two string arrays, introImages and introImagesDark, each null until assigned.
 */
namespace ApiSDK.QuickGuide
{
    public class QuickGuideImages
    {
        public QuickGuideImages()
        {
        }

        public string[] introImages { get; set; }

        public string[] introImagesDark { get; set; }
    }
}
