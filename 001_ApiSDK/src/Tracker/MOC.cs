/*
 * Models the MOC side of the tracker: earned credits, the user's specialty profile, the board's
 * data sheet, and a deadline broken into string parts. MocProfile returns the board due date as a
 * string and adds the acronym and reporting cycle. MocProfileUpdateRequest sends the editable
 * profile fields back, with the due date as a nullable DateTime.
 */
using System;
using System.Collections.Generic;

namespace ApiSDK.Tracker;

public class MOC
{
    /// <summary>
    /// Has the same nested shape as CmeCeStateList.TimePeriod: an outer key, then an inner key,
    /// gives a date.
    /// </summary>
    public Dictionary<string, Dictionary<string, DateTime>> TimePeriod { get; set; }
    public decimal JalneviaCreditsEarned { get; set; }
    public MocProfile MocProfile { get; set; }
    public MOCDataSheet MOCDataSheet { get; set; }
    /// <summary>
    /// DeadLine, Years, Months and Days are strings, so any countdown arithmetic has to parse them
    /// first.
    /// </summary>
    public string DeadLine { get; set; }
    public string Years { get; set; }
    public string Months { get; set; }
    public string Days { get; set; }
    public string MOCItemSpecialtyAcronym { get; set; }
}

public class MocProfile
{
    public string Specialty { get; set; }
    public string SpecialtyAcronym { get; set; }
    public string Specialty2 { get; set; }
    public bool SpecialtyCertified { get; set; }
    public bool SpecialtyCertified2 { get; set; }
    public string BoardCertified { get; set; }
    public string SpecialtyBoardReportingDueDate { get; set; }
    public int SpecialtyReportingCycle { get; set; }
}

public class MocProfileUpdateRequest
{
    public string Specialty { get; set; }
    public string Specialty2 { get; set; }
    public bool SpecialtyCertified { get; set; }
    public bool SpecialtyCertified2 { get; set; }
    public string BoardCertified { get; set; }
    /// <summary>
    /// A null value leaves the due date unset in the request.
    /// </summary>
    public DateTime? SpecialtyBoardReportingDueDate { get; set; }
}

public class MOCDataSheet
{
    public string Specialty { get; set; }
    public string Board { get; set; }
    public string TerminologyVerbiage { get; set; }
    public string RequiredPoints { get; set; }
    public string Units { get; set; }
    public int MOCPart2PointsRequired { get; set; }
    public int CMECreditsRequired { get; set; }
    /// <summary>
    /// The lowercase "years" differs from CreditTrackerScDataItem.CertificationCycleYears.
    /// System.Text.Json matches names case-sensitively by default, so this spelling decides which
    /// JSON key binds.
    /// </summary>
    public int CertificationCycleyears { get; set; }
    public string NotesSection2 { get; set; }
    public string NotesSection3 { get; set; }
}
