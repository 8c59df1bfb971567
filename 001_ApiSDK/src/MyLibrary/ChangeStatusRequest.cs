/*
 * Pairs a lecture ID with an integer status value in one data object.
 */
namespace ApiSDK.MyLibrary
{
    public class ChangeStatusRequest
    {
        public ChangeStatusRequest()
        {
            
        }
        public int LectureId { get; set; }
        public int Status { get; set; }
    }
}
