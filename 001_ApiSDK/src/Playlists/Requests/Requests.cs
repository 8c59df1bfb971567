/*
 * Request shapes for playlist operations: creating a playlist from a name and lecture IDs, adding
 * lectures to a playlist by ID, and renaming from an old name to a new one.
 */
using System.Collections.Generic;
using ApiSDK.Playlists.Models;

namespace ApiSDK.Playlists.Requests
{
	public class CreatePlaylistRequest
	{
		public CreatePlaylistRequest(string name, List<int> lectureIds, bool isCatalog = false)
		{
			// The name is nested inside a PlaylistName object rather than stored as a plain
			// string. The lecture list is kept as passed.
			playlist = new PlaylistName();
			playlist.name = name;
			lectures = lectureIds;
			IsCatalog = isCatalog;

		}

		/// <summary>
		/// Private setters mean playlist and lectures are assigned only in the constructor.
		/// </summary>
		public PlaylistName playlist { get; private set; }
		public List<int> lectures { get; private set; }
		public bool IsCatalog { get; set; }

	}

	public class PlaylistName
    {
        public PlaylistName()
        {
        }

        public string name { get; set; }
		
    }


	public class AddLecturesRequest
	{
		public List<int> lectureIds { get; set; }
		public int playlistId { get; set; }

		public AddLecturesRequest(int playlistID, List<int> lectureIDs)
		{
			playlistId = playlistID;
			lectureIds = lectureIDs;
		}
	}

	public class EditPlaylistRequest
	{
		public EditPlaylistRequest(string oldname, string newname)
		{
			oldName = oldname;
			newName = newname;
		}

		public string oldName { get; set; }
		public string newName { get; set; }
	}
}
