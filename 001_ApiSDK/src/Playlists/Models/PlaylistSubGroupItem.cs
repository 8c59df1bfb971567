/*
 * Display item pairing a group name, a count label and its playlists. SubGroupName returns the
 * name wrapped in a 16px HTML body and writes that back to the field on first read.
 * SubGroupNameTitle builds an 18px body from the field on each read.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace ApiSDK.Playlists.Models
{
    public class PlaylistSubGroupItem : BaseModel
    {
        public PlaylistSubGroupItem()
        {
        }
        private string subGroupName;
        public string SubGroupName
        {
            get
            {
                if (!string.IsNullOrEmpty(subGroupName) && !subGroupName.Contains("</body>"))
                {
                    string strHTML = subGroupName.Replace("<i>", "<i style=\"font-family:Avenir-Heavy;font-size:16px;\">");
                    string strHTMLContent = "<body style=\"font-family:Avenir-Heavy;font-size:16px;\">" + strHTML + "</body>";
                    subGroupName = strHTMLContent;
                }
                return subGroupName;
            }
            set
            {
                subGroupName = value;
            }
        }

        private string SubGroupNameTitlePrivate;
        public string SubGroupNameTitle
        {
            get
            {
                // Uses the field as it stands. If SubGroupName was read first, the stored name
                // already contains a body element, and that is placed inside this 18px one. Inner
                // <i> tags get 16px.
                if (!string.IsNullOrEmpty(subGroupName))
                {
                    string strHTML = subGroupName.Replace("<i>", "<i style=\"font-family:Avenir-Heavy;font-size:16px;\">");
                    string strHTMLContent = "<body style=\"font-family:Avenir-Heavy;font-size:18px;\">" + strHTML + "</body>";
                    SubGroupNameTitlePrivate = strHTMLContent;
                }
                // For a null or empty name, returns the title built on an earlier read, or null if
                // none was built.
                return SubGroupNameTitlePrivate;
            }
        }

        public string CountInformation { get; set; }
        public List<PlayList> Playlists { get; set; }
    }
}
