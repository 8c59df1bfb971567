/*
 * Holds a list of LibraryForSP entries plus a total result count that starts at 0.
 */
using System.Collections.Generic;
using ApiSDK.MyLibrary;

namespace ApiSDK.Search
{
    public class MostPopularResponse
    {
        public MostPopularResponse()
        {
        }

        public List<LibraryForSP> MostPopularLectures { get; set; }
        public int TotalResults { get; set; } = 0;
    }
}
