/*
 * Search selection kinds valued 0 to 4; default(SearchSelectionType) is Search.
 */
namespace ApiSDK.MyLibrary
{
    public enum SearchSelectionType
    {
        Search = 0,
        RecommendedForYou = 1,
        MostPopular = 2,
        Topics = 3,
        Requirements = 4
    }
}
