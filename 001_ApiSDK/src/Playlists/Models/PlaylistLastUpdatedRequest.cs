namespace ApiSDK.Playlists.Models
{
    /// <summary>
    /// Identifies one lecture within one playlist by their ids.
    /// </summary>
    public class  PlaylistLastUpdatedRequest
    {
        public int PlaylistId { get; set; }
        public int LectureId { get; set; }
    }
}
