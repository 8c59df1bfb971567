/*
 * Paging and sort options for a query. The constructor sets PageSize from
 * ApiConstants.kLibraryPageSize, and PageNumber starts at 0.
 */
using System.ComponentModel;
using ApiSDK.MyLibrary;
using ApiSDK.Utils;

namespace ApiSDK.Search
{
    public class ReadyForTestingRequest
    {
        public ReadyForTestingRequest()
        {
            PageSize = ApiConstants.kLibraryPageSize;
        }

        public int PageNumber { get; set; }
        public int PageSize { get; set; }

        /// <summary>
        /// DefaultValue is only metadata and does not assign anything. Each of these properties
        /// starts at its enum's default value unless set.
        /// </summary>
        [DefaultValue(SearchFields.DatePublished)]
        public SearchFields SortField { get; set; }

        [DefaultValue(SortDirectionEnum.Descending)]
        public SortDirectionEnum SortDirection { get; set; }
    }
}
