/*
 * Detailed lecture description with camel-case names. Most fields are strings, even credits, dates
 * and the yes/no values. The exceptions are lectureId, which is an int, lectureInstitution, which
 * is an object, and the three flags at the end, which are bools.
 */
namespace ApiSDK.CDTesting
{
    public class LectureDetail
    {
        public string lectureGuid { get; set; }
        public string lectureCredits { get; set; }
        public string lectureCreditsCrna { get; set; }
        public string lectureDisclaimers { get; set; }
        public string lectureExpirationDate { get; set; }
        public string lectureExpirationDateCrna { get; set; }
        /// <summary>
        /// Typed as object, so this type puts no constraint on the value's shape.
        /// </summary>
        public object lectureInstitution { get; set; }
        /// <summary>
        /// This string field and the bool isFreeContent are separate members, and this type does
        /// nothing to keep their values in agreement.
        /// </summary>
        public string lectureIsFreeContent { get; set; }
        public string lectureIsPartOfBoardReview { get; set; }
        public string lectureLength { get; set; }
        public string lectureMediaPath { get; set; }
        public string lectureName { get; set; }
        public string lecturePublicationDate { get; set; }
        public string lectureQualifiesFor { get; set; }
        public string lectureQualifiesForGuid { get; set; }
        public string lectureSampleAudioPath { get; set; }
        public string lectureSpeakers { get; set; }
        public string lectureSpeakersGuid { get; set; }
        public string lectureSpecialty { get; set; }
        public string lectureSpecialtyGuid { get; set; }
        public string lectureSummary { get; set; }
        public string lectureTopics { get; set; }
        public string lectureTopicsGuid { get; set; }
        public int lectureId { get; set; }
        public string lectureEducationObjectives { get; set; }
        public string lectureAcknowledgement { get; set; }
        public string lectureSuggestedReading { get; set; }
        public bool isABIM { get; set; }
        public bool isCrna { get; set; }
        public bool isFreeContent { get; set; }
    }
}
