/*
 * Wraps a single PlaylistGroupType value in an object.
 */
using ApiSDK.Playlists.Models;

namespace ApiSDK.Playlists.Responses
{
	public class PlaylistTabsDisplay
	{
		public PlaylistTabsDisplay()
		{
		}

        public PlaylistGroupType playlistType { get; set; }
	}
}
