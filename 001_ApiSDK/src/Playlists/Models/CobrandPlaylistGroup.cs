/*
 * Holds one named group of playlists and turns it into display items. GetCoBarandItems rebuilds
 * the private item list on every call, so earlier results are not kept, and it returns either one
 * item or none.
 */
using System;
using System.Collections.Generic;
using SQLite;
using ApiSDK.MyLibrary;
using ApiSDK.Search;
using ApiSDK.Playlists.Responses;

namespace ApiSDK.Playlists.Models
{
    public class CobrandPlaylistGroup : BaseModel
    {
        public CobrandPlaylistGroup()
        {
        }
        public string playListGroupType { get; set; }
        public string playListGroupName { get; set; }
        public DateTime createdDate { get; set; }
        public List<PlayList> playLists { get; set; }
        private List<PlaylistSubGroupItem> SubGroupItems { get; set; }

        public List<PlaylistSubGroupItem> GetCoBarandItems()
        {
            SubGroupItems = new List<PlaylistSubGroupItem>();
            // A null or empty playLists yields an empty list, never null.
            if (playLists != null && playLists.Count > 0)
            {
                PlaylistSubGroupItem item = new PlaylistSubGroupItem();
                item.SubGroupName = playListGroupName;
                // Example: 3 playlists give "3 Playlists" and 1 gives "1 Playlist". The item
                // refers to the same playLists list object rather than a copy.
                item.CountInformation = String.Format("{0} {1}", playLists.Count, playLists.Count > 1 ? "Playlists" : "Playlist");
                item.Playlists = playLists;
                SubGroupItems.Add(item);
            }
            return SubGroupItems;
        }
    }
}
