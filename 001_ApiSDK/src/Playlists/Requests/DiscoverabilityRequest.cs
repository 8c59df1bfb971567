/*
 * Bundles lecture IDs, a playlist name and an optional search request into one object. The values
 * can be set through properties or through the three-argument constructor.
 */
using ApiSDK.MyLibrary;

namespace ApiSDK.Playlists.Requests
{
    public class DiscoverabilityRequest
    {
        public DiscoverabilityRequest()
        {
        }
 
        public int[] lectureIds { get; set; }

        public string playlistName { get; set; }

        public SearchRequest SearchRequest { get; set; }

        /// <summary>
        /// Leaving out searchRequest sets SearchRequest to null.
        /// </summary>
        public DiscoverabilityRequest(
            int[] LectureIds,
            string PlaylistName,
            SearchRequest searchRequest = null)
        {
            lectureIds = LectureIds;
            playlistName = PlaylistName;
            SearchRequest = searchRequest;
        }
    }
}
