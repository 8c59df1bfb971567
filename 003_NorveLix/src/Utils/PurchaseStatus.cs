/*
 * Purchase progress message: its status, the lecture concerned, and error details when it failed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Utils
{
    public class PurchaseStatus
    {
        public PurchaseError Error { get; set; }
        public int LectureId { get; set; }
        public PurchaseStatusType status { get; set; }
    }
    
}
