using SQLite;

namespace ApiSDK.Playlists.Models
{
    /// <summary>
    /// Join row linking a playlist to a lecture. ID is the local auto-increment key.
    /// </summary>
    public class PlayListLecture : BaseModel
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int playListID { get; set; }
        public int LectureId { get; set; }
		
        public PlayListLecture()
        {
        }
    }
}
