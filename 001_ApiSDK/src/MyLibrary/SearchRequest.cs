/*
 * Library search request with paging, filters, sorting, a text query, an archive flag, a
 * publication date range and other criteria. Both constructors set PageSize to
 * ApiConstants.kLibraryPageSize. Only the int constructor sets PageNumber, so the parameterless
 * one leaves it at 0.
 */
using ApiSDK.Utils;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ApiSDK.MyLibrary
{
    [Serializable]
    public class SearchRequest
    {

        public SearchRequest(int pageNumber)
        {
            PageNumber = pageNumber;
            PageSize = ApiConstants.kLibraryPageSize;
        }

        public SearchRequest()
        {
            PageSize = ApiConstants.kLibraryPageSize;
        }

        /// <summary>
        /// DefaultValue attributes only describe a default and do not assign it. Filters starts
        /// null, and the string properties start null, not empty.
        /// </summary>
        [DefaultValue(null)]
        public ObservableCollection<SearchFilter> Filters { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        [DefaultValue(SearchFields.None)]
        public SearchFields SortField { get; set; }

        [DefaultValue(SortDirectionEnum.None)]
        public SortDirectionEnum SortDirection { get; set; }

        [DefaultValue("")]
        public string TemplateTypeGuid { get; set; }

        [DefaultValue("")]
        public string SearchQuery { get; set; }

        [DefaultValue(false)]
        public bool IsArchived { get; set; }

        public DateTime? PublicationStartDate { get; set; }

        public DateTime? PublicationEndDate { get; set; }

        [DefaultValue("")]
        public string MasterOrderByField { get; set; }

        [DefaultValue("")]
        public string NumberOfMonths { get; set; }

        public SearchSelectionType SearchSelectionType { get; set; }
    }
}
