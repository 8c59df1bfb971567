/*
 * A named switch: a name string and an enabled flag.
 */
namespace ApiSDK.Features
{
    public class Feature
    {
        public string Name { get; set; }

        public bool IsEnabled { get; set; }
    }
}
