/*
 * Records one integer rating of a lecture by a customer. The constructor sets the lecture, the
 * customer and the rating value, and leaves createdON and updatedON null.
 */
using System;


namespace ApiSDK.MyLibrary.Overflowmenu
{
    public class LectureRatingRequest
    {
        public LectureRatingRequest(int lectureID, int customerID, int ratingValue)
        {
            this.lectureID = lectureID;
            this.customerID = customerID;
            this.ratingValue = ratingValue;
        }

        public int lectureID { get; set; }
        public int customerID { get; set; }
        public int ratingValue { get; set; }
        public DateTime? createdON { get; set; }
        public DateTime? updatedON { get; set; }
    }
}
