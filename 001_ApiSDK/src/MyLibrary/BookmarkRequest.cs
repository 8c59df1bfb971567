/*
 * Holds a lecture number and a bookmark value as two integers.
 */
namespace ApiSDK.MyLibrary
{
   public class BookmarkRequest
    {
        public BookmarkRequest()
        {
            
        }

        public int Lecture { get; set; }
        public int Bookmark { get; set; }
    }
}
