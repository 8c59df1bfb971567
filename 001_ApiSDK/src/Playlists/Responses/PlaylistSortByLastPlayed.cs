/*
 * Records when a customer last played a playlist, with the playlist's group name and group type
 * carried alongside.
 */
using System;
using ApiSDK.Playlists.Models;

namespace ApiSDK.Playlists.Responses
{
	public class PlaylistSortByLastPlayed
	{
        public PlaylistSortByLastPlayed()
        {
        }
       
        public int PlaylistId { get; set; }
        public int CustomerId { get; set; }
        public DateTime LastPlayedDate { get; set; }
        public string PlaylistGroupName { get; set; }
        public string PlaylistGroupType { get; set; }
    }
}
