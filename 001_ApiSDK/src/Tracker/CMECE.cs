/*
 * Groups the observable per-state requirement rows with two decimal earned-credit totals.
 */
using System.Collections.ObjectModel;

namespace ApiSDK.Tracker;

public class CMECE
{
    public ObservableCollection<CmeCeStateList> CmeCeStateList { get; set; }
    public decimal JalneviaCreditsEarned { get; set; }
    public decimal OtherCreditsEarned { get; set; }
}
