/*
 * Describes one lecture's entry in a customer's library: status, bookmark, archive and deletion
 * flags, milestone dates and audit fields.
 */
using System;

namespace ApiSDK.MyLibrary
{
    public class Library
    {
        public int CustomerId { get; set; }
        public int LectureId { get; set; }
        public int Status { get; set; }
        public int Bookmark { get; set; }
        public DateTime DateAdded { get; set; }
        public bool IsArchived { get; set; }
        public bool AddedAutomatically { get; set; }
        /// <summary>
        /// The nullable members from here on can be absent, unlike Status, Bookmark and IsArchived,
        /// which read as 0 or false when unset.
        /// </summary>
        public bool? CanDelete { get; set; }
        public bool? ObjetivesRead { get; set; }
        public bool? SummaryRead { get; set; }
        public DateTime? DateListened { get; set; }
        public DateTime? DateInProgress { get; set; }
        public DateTime? DateComplete { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public bool IsDeleted { get; set; }
    }
}
