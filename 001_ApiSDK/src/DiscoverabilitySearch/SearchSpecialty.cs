/*
 * Specialty entry holding a guid string and a name.
 */
namespace ApiSDK.DiscoverabilitySearch
{
    public class SearchSpecialty
    {
        public string guid { get; set; }
        public string name { get; set; }
    }
}
