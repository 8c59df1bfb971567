/*
 * Describes one search condition using the typed SearchFields and SearchOccurs, a value pair and
 * an item id.
 */
namespace ApiSDK.MyLibrary
{
    public class SearchFilter
    {
        public SearchFields FilterType { get; set; }

        public string Value { get; set; }

        public string OptionalValue { get; set; }

        public SearchOccurs Occur { get; set; }

        public string ItemId { get; set; }
    }
}
