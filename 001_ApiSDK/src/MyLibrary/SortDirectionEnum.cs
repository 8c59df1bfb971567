/*
 * Sort directions, where Ascending and Descending equal Asc (0) and Desc (1).
 */
namespace ApiSDK.MyLibrary
{
    public enum SortDirectionEnum
    {
        Asc = 0,
        Desc = 1,
        Ascending = Asc,
        Descending = Desc,
        None = 2
    }
}
