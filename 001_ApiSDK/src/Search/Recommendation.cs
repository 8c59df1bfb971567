/*
 * Pairs a recommended lecture with an integer access status for it.
 */
using ApiSDK.MyLibrary;

namespace ApiSDK.Search
{
    public class Recommendation
    {
        public Recommendation()
        {
        }

        public Lecture LectureAssociated { get; set; }
        public int AccessStatus { get; set; }
    }
}
