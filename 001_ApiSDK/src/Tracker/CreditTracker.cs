/*
 * Bundles one customer's CMECE and MOC data with the SiteCoreData messages and a default time
 * period.
 */
namespace ApiSDK.Tracker;

public class CreditTracker
{
    public int CustomerID { get; set; }
    public bool IsMocEnabled { get; set; }
    public CMECE CMECE { get; set; }
    public MOC MOC { get; set; }
    public DataFromSc SiteCoreData { get; set; }
    public string DefaultTimePeriod { get; set; }
}
