/*
 * Models one library row for display and for local storage through SQLite. The lecture and
 * specialty names are stored raw and styled on read: the LectureName and SpecialtyName getters
 * pass the backing field through stringHandler and write the wrapped result back. The WithOutHTML
 * properties read those same fields, so they see raw or wrapped text depending on whether the
 * styled getter ran first. Tag stripping removes the added tags in either case.
 */
using System;
using ApiSDK.Utils1;
using System.Text.RegularExpressions;
using ApiSDK.Attributes;

namespace ApiSDK.MyLibrary
{
    public class LibraryForSP : BaseModel
    {
        string lectureName;
        string lectureNameWithOutHTML;
        string specialtyName;
        string specialityNameWithOutHTML;
        public bool IsFullyInitialized; 
        public int CustomerId { get; set; }
        public int LectureId { get; set; }
        public int Status { get; set; }
        public int Bookmark { get; set; }
        public bool IsArchived { get; set; }
        public int? PurchaseState { get; set; }
        public DateTime? Pubdate { get; set; }
        public string StatusFriendly { get; set; }
        public double? Rating { get; set; }
        public int IsNew { get; set; }
        public string LectureCredits { get; set; }
        public string LectureCreditsCrna { get; set; }
        public string ProductId { get; set; }
        public string WideImageUrl { get; set; }
        public bool IsFreeContent { get; set; }
        [CustomLazyLoad]
        public string LectureDisclaimers { get; set; }
        public string LectureExpirationDate { get; set; }
        public string LectureExpirationDateCrna { get; set; }
        public int LectureLength { get; set; }
        public string LectureName
        {
            // Because the getter writes back, the field holds wrapped HTML after the first read.
            // Later reads find "</body>" and return it unchanged instead of wrapping it again.
            get => lectureName = stringHandler(lectureName, 16);
            set => lectureName=value;
        }
        /// <summary>
        /// Null, empty or already wrapped strings pass through untouched. Otherwise each bare
        /// &lt;i&gt; tag gets the font style and the whole string is wrapped in a styled body. For
        /// example, "A &lt;i&gt;B&lt;/i&gt;" at 16 becomes a 16px body around "A " and an &lt;i&gt;
        /// styled at 16px containing "B".
        /// </summary>
        string stringHandler(string str, int fontSize)
        {
            if (!string.IsNullOrEmpty(str) && !str.Contains("</body>"))
            {
                var tempString = str.Replace("<i>", "<i style=\"font-family:Avenir-Heavy;font-size:" + fontSize + "px;\">");
                var tempString2 = "<body style=\"font-family:Avenir-Heavy;font-size:" + fontSize + "px;\">" + tempString + "</body>";
                str = tempString2;

            }
            return str;
        }

        public string LectureNameWithOutHTML
        {
            get
            {
                // The name is decoded with Utility.RecursiveHtmlDecode before the non-greedy <.*?>
                // removes each tag, so the wrapped "A <i>B</i>" yields "A B". An empty name yields
                // "No Data". A tag broken across lines is kept, because "." does not match a
                // newline.
                lectureNameWithOutHTML = Regex.Replace(!string.IsNullOrEmpty(lectureName) ? Utils1.Utility.RecursiveHtmlDecode(lectureName) : "No Data", "<.*?>", String.Empty);
                return lectureNameWithOutHTML;
            }
        }
        [CustomLazyLoad]
        public string LectureSpeakers { get; set; }
        [CustomLazyLoad]
        public string LectureSpecialty { get; set; }
        [CustomLazyLoad]
        public string LectureSummary { get; set; }
        [CustomLazyLoad]
        public string LectureEducationObjectives { get; set; }
        [CustomLazyLoad]
        public string LectureAcknowledgement { get; set; }
        [CustomLazyLoad]
        public string LectureSuggestedReading { get; set; }
        [CustomLazyLoad]
        public string SpeakerCredentials { get; set; }
        public string SpecialtyName
        {
            get => specialtyName = stringHandler(specialtyName, 14);
            set => specialtyName=value;
        }
        public string SpecialityNameWithOutHTML
        {
            get
            {
                // Unlike the lecture name, this text is not HTML-decoded, so escaped markup such
                // as &lt;b&gt; stays in the output.
                specialityNameWithOutHTML = Regex.Replace(!string.IsNullOrEmpty(specialtyName) ? specialtyName : "No Data", "<.*?>", String.Empty);
                return specialityNameWithOutHTML;
            }
        }
        public int AccessStatus { get; set; }
        /// <summary>
        /// Total number of lectures for this request based of off pagesize.
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// SQLite generates this key on insert through the AutoIncrement attribute.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public  int ID { get; set; }
        public  string PlaylistID { get; set; }
        public  string LocalAudioFilename { get; set; }
        public  bool isDownloading { get; set; }
        public  bool isDownloaded { get; set; }
        public  bool isSelected { get; set; }
        public  bool isTableviewEdited { get; set; }
        /// <summary>
        /// Non-nullable, so an item with no download date reads DateTime.MinValue.
        /// </summary>
        public  DateTime DownloadedDate { get; set; }
        public  bool SyncAPI { get; set; }
    }
}
