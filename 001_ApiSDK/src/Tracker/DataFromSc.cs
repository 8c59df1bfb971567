/*
 * Holds tracker display settings. DataFromSc carries only message texts and is exposed by
 * CreditTracker as SiteCoreData. CreditTrackerScDataItem holds similar texts under other names,
 * plus credit amounts and the MOC requirement fields that MOCDataSheet also has.
 */
namespace ApiSDK.Tracker;

public class DataFromSc
{
    public string CreditsMsg { get; set; }
    public string NoStateMsg { get; set; }
    public string NoRequirementsMsg { get; set; }
    public string NoCreditsMsg { get; set; }
    public string RequiredStateDueDateMsg { get; set; }
    public string NoRequiredStateDueDateMsg { get; set; }
    public string DisclaimerText { get; set; }
    public string NoMocSpecialtyBoardDueDateText { get; set; }

}

/// <summary>
/// Combines decimal credit amounts, MOC requirement figures and message texts in one flat record.
/// </summary>
public class CreditTrackerScDataItem
{
    public decimal JalneviaCredits { get; set; }
    public decimal JalneviaMocCredits { get; set; }
    public string Specialty { get; set; }
    public string Board { get; set; }
    public string Terminology_Verbiage { get; set; }
    /// <summary>
    /// Required_Points and Units are text, while the three int fields below them can be used in
    /// arithmetic without parsing.
    /// </summary>
    public string Required_Points { get; set; }
    public string Units { get; set; }
    public int MOCPart2PointsRequired { get; set; }
    public int CME_CreditsRequired { get; set; }
    public int CertificationCycleYears { get; set; }
    public string NotesSection2 { get; set; }
    public string NotesSection3 { get; set; }
    public string CreditsMsg { get; set; }
    public string CMENoStateMessage { get; set; }
    public string NoCreditStatesMessage { get; set; }
    public string RequiredStateDueDateMessage { get; set; }
    public string NoRequiredStateDueDateMessage { get; set; }
    public string CreditTrackerDisclaimerText { get; set; }
    public string NoMocSpecialtyBoardDueDateText { get; set; }
    public string NoStateRequirementMessage { get; set; }
}
