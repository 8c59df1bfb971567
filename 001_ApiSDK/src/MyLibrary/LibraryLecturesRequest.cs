/*
 * Bundles paging, sorting, filters, search text and a publication date window for one library
 * lecture query. Constructor defaults let callers set only the parts they need.
 */
using System.Collections.Generic;

namespace ApiSDK.MyLibrary
{
    public class LibraryLecturesRequest
    {
        /// <summary>
        /// The defaults request page 1 of 10 items with sort codes 0, not archived, an empty
        /// template and search text, and no date bounds. A null filter list becomes an empty list,
        /// so filters is non-null right after construction, though the public setter can still set
        /// it to null.
        /// </summary>
        public LibraryLecturesRequest(int pageNumber = 1, int pageSize = 10, IList<LibraryFIlter> filters = null, int sortField = 0, int sortDirection = 0, string templateTypeGuid = "", string searchQuery = "", bool isArchived = false, string publicationStartDate = null, string publicationEndDate = null)
        {
            this.filters =  filters ?? new List<LibraryFIlter>();
            this.pageNumber = pageNumber;
            this.pageSize = pageSize;
            this.sortField = sortField;
            this.sortDirection = sortDirection;
            this.templateTypeGuid = templateTypeGuid;
            this.searchQuery = searchQuery;
            this.isArchived = isArchived;

            this.publicationStartDate = publicationStartDate;
            this.publicationEndDate = publicationEndDate;
        }
        public IList<LibraryFIlter> filters { get; set; }
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public int sortField { get; set; }
        public int sortDirection { get; set; }
        public string templateTypeGuid { get; set; }
        public string searchQuery { get; set; }
        public bool isArchived { get; set; }
        public string publicationStartDate { get; set; }
        public string publicationEndDate { get; set; }
    }
}
