/*
 * Pairs a playlist ID with its name. The parameterless constructor leaves id at 0 and Name null.
 */
using ApiSDK.MyLibrary;
using ApiSDK.Playlists.Models;

namespace ApiSDK.Playlists.Responses
{
    public class AutoUpdatePlaylistResponse
    {
        public int id { get; set; }
        public string Name { get; set; }

        public AutoUpdatePlaylistResponse(int PlaylistId, string PlaylistName)
        {
            id = PlaylistId;
            Name = PlaylistName;
        }

        public AutoUpdatePlaylistResponse()
        {}
    }
}
