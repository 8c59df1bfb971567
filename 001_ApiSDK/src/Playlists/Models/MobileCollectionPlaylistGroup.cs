/*
 * Describes one named collection of playlists, with a type and an optional creation date.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using SQLite;
using ApiSDK.Utils;
namespace ApiSDK.Playlists.Models
{
    public class MobileCollectionPlaylistGroup
    {
        public MobileCollectionPlaylistGroup()
        {
            // Starts PlayLists empty so a new instance has a list, though the setter can still
            // assign null.
            PlayLists = new List<PlayList>();
        }
        public string PlayListGroupType { get; set; }
        public string PlayListGroupName { get; set; }
        public DateTime? CreatedDate { get; set; }
        public List<PlayList> PlayLists { get; set; }
    }
}
