/*
 * One lecture entry within an issue, with camel-case member names. It holds ids, a nested
 * LectureDetail, several dates and content flags.
 */
using System;

namespace ApiSDK.CDTesting
{
    public class IssueLecture
    {
        public int id { get; set; }
        public string lectureItemId { get; set; }
        public string lectureAdfid { get; set; }
        public LectureDetail lectureDetail { get; set; }
        public string adfidDisplay { get; set; }
        public DateTime publicationDate { get; set; }
        public DateTime expirationDate { get; set; }
        /// <summary>
        /// These dates are non-nullable DateTime values, so any date that is never set stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime expirationDateCrna { get; set; }
        public DateTime creationDate { get; set; }
        public bool isPartOfBoardReview { get; set; }
        public bool isFreeContent { get; set; }
        public bool isCoBranded { get; set; }
        public bool isABIM { get; set; }
    }
}
