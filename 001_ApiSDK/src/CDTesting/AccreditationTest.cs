/*
 * Entity shape for an accreditation test. It has nullable issue and lecture ids next to matching
 * Issue and Lecture navigation properties, plus a content type, a test type and the passing score.
 */
using System;

namespace ApiSDK.CDTesting
{
    public class AccreditationTest
    {
        public AccreditationTest()
        {           
        }

        public int Id { get; set; }
        public Nullable<int> LectureId { get; set; }
        public Nullable<int> IssueId { get; set; }
        public int ContentType { get; set; }
        public string Description { get; set; }
        public short Type { get; set; }
        public decimal PassingScore { get; set; }
                
        public Issue Issue { get; set; }
        public ApiSDK.MyLibrary.Lecture Lecture { get; set; }
    }
}
