/*
 * Holds one lecture as a flat set of auto-properties with no behaviour of its own. It mixes
 * catalog data such as name, speakers, specialty and credits with one customer's state such as
 * bookmark, progress, rating, purchase and archive flags. Nothing here validates or links fields,
 * so pairs like is_board_review and lectureIsPartOfBoardReview, or isDeleted and canDelete, stay
 * consistent only if whoever fills the object keeps them so.
 */
using ApiSDK.Attributes;
using ApiSDK.Utils1;
using SQLite;
using System;

namespace ApiSDK.MyLibrary
{
    public class Lecture
    {
        public int accessStatus { get; set; }
        /// <summary>
        /// Total number of lectures for this request based of off pagesize.
        /// </summary>
        public int totalCount { get; set; }
        /// <summary>
        /// These identifiers are 64-bit, while Library and LibraryForSP hold CustomerId and
        /// LectureId as int, so copying values across narrows them.
        /// </summary>
        public long lectureId { get; set; }
        public long customerId { get; set; }
        public string acknowledgement { get; set; }
        /// <summary>
        /// The DateTime fields are not nullable, so an unset date reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime added_date { get; set; }
        public bool isArchived { get; set; }
        public long bookmark { get; set; }
        public double customer_rating { get; set; }
        public double lectureCredits { get; set; }
        public string disclaimers { get; set; }
        public bool evaluation_pending { get; set; }
        public DateTime expiration_date { get; set; }
        /// <summary>
        /// Guid collections such as this one, qualifies_guids, speaker_guids and topic_guids are
        /// each kept as a single string, and any splitting is left to the caller.
        /// </summary>
        public string institution_guids { get; set; }
        public bool is_board_review { get; set; }
        public bool lectureIsPartOfBoardReview { get; set; }
        public bool isDeleted { get; set; }
        public bool canDelete { get; set; }
        public bool is_cobranded { get; set; }
        public bool isCrna { get; set; }
        /// <summary>
        /// CRNA credits are a string while lectureCredits is a double, so the two cannot be
        /// compared or summed without parsing.
        /// </summary>
        public string lectureCreditsCrna { get; set; }
        public bool IsFreeContent { get; set; }
        public bool IsNew { get; set; }
        public DateTime last_updated { get; set; }
        public string lectureAdfId { get; set; }
        public string LectureItemID { get; set; }
        public long lectureLength { get; set; }
        public string lectureName { get; set; }
        public string objectives { get; set; }
        public string product_id { get; set; }
        public DateTime pubdate { get; set; }

        public int PurchaseState { get; set; }
        public double progress { get; set; }
        public bool purchased { get; set; }
        public string qualifies_guids { get; set; }
        public double rating { get; set; }
        public string speaker_guids { get; set; }
        public string speakers { get; set; }
        public string specialty_acronym { get; set; }
        public string specialty_color { get; set; }
        public string specialty_guid { get; set; }
        public string specialtyName { get; set; }
        public int status { get; set; }
        public string suggested_reading { get; set; }
        public string lectureSummary { get; set; }
        public string topic_guids { get; set; }
        
    }
}
