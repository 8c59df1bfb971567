/*
 * Reports an operation's outcome as a success flag plus a message.
 */
using ApiSDK.Playlists.Models;

namespace ApiSDK.Playlists.Responses
{
	public class PlaylistResult
	{
        public PlaylistResult()
        {
        }

        public bool Success { get; set; }
        public string Message { get; set; }
	}
}
