/*
 * Describes one state's credit requirement row, with a sequential in-process ID that JSON
 * serialization leaves out.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ApiSDK.Tracker;

public class CmeCeStateList
{
    /// <summary>
    /// Shared by all instances, so the first object created gets 0, the next gets 1, and so on.
    /// </summary>
    private static int NextId;

    public CmeCeStateList()
    {
        ID = NextId++;
    }

    /// <summary>
    /// Ignored by JSON, so a deserialized row keeps the ID its constructor assigned, not any value
    /// from the payload.
    /// </summary>
    [JsonIgnore]
    public int ID { get; private set; }

    public int StateId { get; set; }
    public string StateLicenseId { get; set; }
    public string StateName { get; set; }
    public DateTime? StateReportingDueDate { get; set; }
    public string DeadLine { get; set; }
    public string Years { get; set; }
    public string Months { get; set; }
    public string Days { get; set; }

    /// <summary>
    /// Maps an outer key, then an inner key, to a date.
    /// </summary>
    public Dictionary<string, Dictionary<string, DateTime>> TimePeriod { get; set; }

    public int? StateRequiredCredits { get; set; }
    public List<ExternalCredit> stateExternalCredits { get; set; }
    public string ReportingCycle { get; set; }

    //EDIT MODE
    public bool IsEdited { get; set; }
    public bool IsNew { get; set; }
}
