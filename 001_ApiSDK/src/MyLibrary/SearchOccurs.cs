/*
 * Search clause occurrence modes valued 0 to 2; default(SearchOccurs) is Should.
 */
namespace ApiSDK.MyLibrary
{
    public enum SearchOccurs
    {
        Should = 0,
        Must = 1,
        MustNot = 2
    }
}
