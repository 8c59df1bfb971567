/*
 * Request that marks the listed lecture ids as archived or not archived. The constructor keeps a
 * reference to the caller's list rather than a copy.
 */
using System.Collections.Generic;



namespace ApiSDK.MyLibrary.Overflowmenu
{
    public class ArchiveLectureRequest
    {
        public List<int>  Lectures { get; set; }
        
        public bool Archived { get; set; }
        
        public ArchiveLectureRequest(List<int> ids, bool isArchive)
        {
            Lectures = ids;
            Archived = isArchive; 
        }       
    }
}
