/*
 * Names one playlist by ID and the lecture IDs to take out of it.
 */
using System.Collections.Generic;
using ApiSDK.Playlists.Models;
namespace ApiSDK.Playlists.Models
{
    public class RemoveLectureFromPlaylistRequest
    {
        public RemoveLectureFromPlaylistRequest()
        {
        }

        public List<int> LectureIds { get; set; }
        public int PlaylistId { get; set; }
    }
}
