/*
 * Playlist record stored through SQLite with an auto-incremented local ID, kept apart from
 * playListID. The name getters wrap the raw name in an HTML body styled with Avenir-Heavy:
 * playListName at 16px and PlayListNameTitle at 18px, while PlayListNameWithOutHTML strips the
 * tags. The playListName getter writes the wrapped form back to the field, so the stored name
 * changes after its first read and the other getters then see the wrapped text.
 */
using System;
using System.Text.Json.Serialization;
using SQLite;
using ApiSDK.Utils;
using System.Text.RegularExpressions;

namespace ApiSDK.Playlists.Models
{
    public class PlayList : BaseModel
    {
        public PlayList()
        {
        }
        /// <summary>
        /// Local database key generated on insert. It is a different value from playListID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int playListID { get; set; }
        private string playListNamePrivate;
        public string playListName
        {
            get
            {
                // The "</body>" check stops a second wrap once an earlier read has already wrapped
                // the name.
                if (!string.IsNullOrEmpty(playListNamePrivate) && !playListNamePrivate.Contains("</body>"))
                {
                    string strHTML = playListNamePrivate.Replace("<i>", "<i style=\"font-family:Avenir-Heavy;font-size:16px;\">");
                    string strHTMLContent = "<body style=\"font-family:Avenir-Heavy;font-size:16px;\">" + strHTML + "</body>";
                    // Stores the wrapped text back, so reading changes the field. For example,
                    // "Cardio" becomes "<body style=...>Cardio</body>", and later reads return
                    // that unchanged.
                    playListNamePrivate = strHTMLContent;
                }
                return playListNamePrivate;
            }
            set
            {
                playListNamePrivate = value;
            }
        }
        private string playListNameWithOutHTML;
        public string PlayListNameWithOutHTML
        {
            get
            {
                // Removes every non-greedy <...> span from the field as it stands, wrapped or not.
                // A null or empty name gives "No Data".
                playListNameWithOutHTML = Regex.Replace(!string.IsNullOrEmpty(playListNamePrivate) ? playListNamePrivate : "No Data", "<.*?>", String.Empty);
                return playListNameWithOutHTML;
            }
        }
        private string playListNameTitlePrivate;
        public string PlayListNameTitle
        {
            get
            {
                // Wraps at 18px only while the field is still unwrapped. This getter stores its
                // result in its own field and never writes playListNamePrivate.
                if (!string.IsNullOrEmpty(playListNamePrivate) && !playListNamePrivate.Contains("</body>"))
                {
                    string strHTML = playListNamePrivate.Replace("<i>", "<i style=\"font-family:Avenir-Heavy;font-size:18px;\">");
                    string strHTMLContent = "<body style=\"font-family:Avenir-Heavy;font-size:18px;\">" + strHTML + "</body>";
                    playListNameTitlePrivate = strHTMLContent;
                }
                else
                {
                    // When the field is already wrapped, each "16px;" is replaced with "18px". A
                    // null field stays null here.
                    playListNameTitlePrivate = playListNamePrivate?.Replace("16px;", "18px");
                }
                return playListNameTitlePrivate;
            }
        }
        public string playListFormattedName { get; set; }
        public string playListGroupName { get; set; }
        public int createdBy { get; set; }
        public int playlistCount { get; set; }
        public int playlistDurationSeconds { get; set; }
        public string playListType { get; set; }
        public string playListGroupType { get; set; }
        public int lectureCount { get; set; }
        public DateTime lastUpdatedDate { get; set; }
        public DateTime createdDate { get; set; }
        public bool isArchived { get; set; }
        public int autoloading { get; set; }
        public int notStartedCount { get; set; }
        public int inProgressCount { get; set; }
        public int listenedCount { get; set; }
        public int completedCount { get; set; }
        public int? lastPlayed { get; set; }
        public bool autoplay { get; set; }

        /// <summary>
        /// Serialized and deserialized by the custom TimeSpanConverter during System.Text.Json
        /// serialization.
        /// </summary>
        [JsonConverter(typeof(TimeSpanConverter))]
        public TimeSpan playlistDuration { get; set; }

        public bool isDownloading { get; set; }
        public double downLoadProgress { get; set; }
        public bool isDownloaded { get; set; }
        public int CustomerId { get; set; }
        public DateTime DownloadedDate { get; set; }

    }
}
