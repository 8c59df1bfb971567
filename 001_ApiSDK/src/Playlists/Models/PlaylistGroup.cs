/*
 * Holds every category of playlists for display and builds sub-group items for three co-branded
 * sets. Each setUp method sorts each group's playlists, replaces the group's list with the sorted
 * copy, and adds that group's result from GetCoBarandItems to the matching items list. Nothing
 * here empties those item lists, so a repeated setUp call adds the same groups' items again.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace ApiSDK.Playlists.Models
{
    public class PlaylistGroup : BaseModel
    {
        public List<PlayList> allPlayLists { get; set; } = new List<PlayList>();

        public List<PlayList> myPlayListGroup { get; set; } = new List<PlayList>();

        public List<PlayList> archivedGroup{ get; set; } = new List<PlayList>();

        public List<CobrandPlaylistGroup> melririxPlayListGroup { get; set; } = new List<CobrandPlaylistGroup>();

        public List<CobrandPlaylistGroup> renroriaPlayListGroup { get; set; } = new List<CobrandPlaylistGroup>();

        public List<CobrandPlaylistGroup> continuumPlayListGroup { get; set; } = new List<CobrandPlaylistGroup>();

        public List<PlayList> downloadedPlaylists { get; set; } = new List<PlayList>();
        
        /// <summary>
        /// Created empty. Its items come from its own SetUp methods, not from the setUp methods in
        /// this class.
        /// </summary>
        public PlaylistSubGroup byBelneLio { get; set; } = new PlaylistSubGroup();

        public List<PlaylistSubGroupItem> melririxSubGroupItems { get; set; } = new List<PlaylistSubGroupItem>();

        public List<PlaylistSubGroupItem> renroriaSubGroupItems { get; set; } = new List<PlaylistSubGroupItem>();

        public List<PlaylistSubGroupItem> continnumSubGroupItems { get; set; } = new List<PlaylistSubGroupItem>();

        public PlaylistGroup()
        {
            // Re-assigns the three lists that the initializers already created, so each new group
            // starts with empty item lists.
            melririxSubGroupItems = new List<PlaylistSubGroupItem>();
            renroriaSubGroupItems = new List<PlaylistSubGroupItem>();
            continnumSubGroupItems = new List<PlaylistSubGroupItem>();
        }

        public void setUpMelririxSubGroupItems()
        {
            for (int i = 0; i < melririxPlayListGroup.Count; i++)
            {
                CobrandPlaylistGroup _Group = melririxPlayListGroup[i];
                // Sorted by lastUpdatedDate, oldest first. A null playLists makes OrderBy throw
                // ArgumentNullException, so every group needs a list, even an empty one.
                List<PlayList> sortedList = _Group.playLists.OrderBy(i => i.lastUpdatedDate).ToList();
                _Group.playLists = sortedList;
                melririxSubGroupItems.AddRange(_Group.GetCoBarandItems());
            }
        }

        public void setUpRENRORIASubGroupItems()
        {
            for (int i = 0; i < renroriaPlayListGroup.Count; i++)
            {
                CobrandPlaylistGroup _Group = renroriaPlayListGroup[i];
                // Unlike the other two setups, this one sorts by createdDate with the newest
                // first. Equal dates keep their input order because OrderByDescending is stable.
                List<PlayList> sortedList = _Group.playLists.OrderByDescending(i => i.createdDate).ToList();
                _Group.playLists = sortedList;
                renroriaSubGroupItems.AddRange(_Group.GetCoBarandItems());
            }
        }

        /// <summary>
        /// Same ordering as the melririx setup: lastUpdatedDate, oldest first, appended without
        /// clearing.
        /// </summary>
        public void setUpContinuumSubGroupItems()
        {
            for (int i = 0; i < continuumPlayListGroup.Count; i++)
            {
                CobrandPlaylistGroup _Group = continuumPlayListGroup[i];
                List<PlayList> sortedList = _Group.playLists.OrderBy(i => i.lastUpdatedDate).ToList();
                _Group.playLists = sortedList;
                continnumSubGroupItems.AddRange(_Group.GetCoBarandItems());
            }
        }
    }
}
