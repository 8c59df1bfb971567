using System;

namespace ApiSDK.MyLibrary.Overflowmenu
{
    /// <summary>
    /// Holds a private URL string and its expiration date.
    /// </summary>
    public class DownloadLectureAudio
    {
        public string privateUrl { get; set; }

        public DateTime expirationDate { get; set; }
    }
}
