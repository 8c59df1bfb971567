// Stand-in for the app's server (the backend behind IMobileApi, not reachable from here): credit tracker routes.
// Credits earned summed per period, state and specialty; states of licensure, external credits and the MOC profile
// stored per member; the transcript as a PDF.
using System.Collections.ObjectModel;
using System.Globalization;
using ApiSDK;
using ApiSDK.Tracker;

namespace MobileApi
{
    /// <summary>Tracker, credit, licensure and transcript routes of IMobileApi.</summary>
    internal static class TrackerApi
    {
        /// <summary>Maps the routes.</summary>
        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/api/Tracker/v2/GetTrackerData", (Me me) =>
            {
                if (Store.NonCmeOnly(me.M))
                {
                    return Results.StatusCode(403);
                }
                return Results.Ok(Tracker(me.S, me.M));
            });
            api.MapGet("/api/mobile/V1/Credits", (Me me) => Results.Ok(new CreditScore { Credits = me.M.Credits.Sum(c => c.Credits) }));
            api.MapGet("/api/mobile/V1/AllCredits", (Me me) => Results.Json(me.M.Credits.Sum(c => c.Credits)));
            api.MapGet("/api/MyLibrary/GetCMECeCredits", (Me me, string FromDate, string ToDate) => Dates(FromDate, ToDate) is var (from, to)
                ? Results.Text(Store.CreditsBetween(me.M, from, to).ToString("0.##", Store.Inv))
                : Results.BadRequest("FromDate and ToDate must be dates (MM/dd/yyyy)."));
            api.MapGet("/api/Tracker/v1/GetMocCredits", (Me me, string SpecialtyAbbreviation, string FromDate, string ToDate) => Dates(FromDate, ToDate) is var (from, to)
                ? Results.Json(Store.CreditsBetween(me.M, from, to, SpecialtyAbbreviation ?? ""))
                : Results.BadRequest("FromDate and ToDate must be dates (MM/dd/yyyy)."));
            api.MapGet("/api/Profile/v1/GetAdditionalStateRequirement", (Me me, string StateId) =>
                int.TryParse(StateId, out var id) && me.S.State(id) is { } st ? Results.Ok(st.Requirements) : Results.NotFound());
            api.MapGet("/api/Tracker/v1/GetAllStatesOfLicensure", (Me me) => Results.Ok(me.S.States.Select(st => new StateOfLicensure
            {
                ID = st.Id, StateName = st.Name, StateAbrv = st.Abbr, RequireStateLicenceID = st.RequireId, Requirements = st.Requirements,
                Customer_State = me.M.Licensures.Where(x => x.State == st.Id).Select(x => x.Licence).ToList(),
            })));
            api.MapGet("/api/Tracker/v1/GetProfileStatesOfLicensures", (Me me) => Results.Ok(me.M.Licensures.Select(x => me.S.State(x.State) is var st ? new StateOfLicensureForProfile
            {
                StateId = st.Id, StateName = st.Name, StateAbrv = st.Abbr, StateLicenceId = x.Licence, ReportingDueDate = x.Due, RequireStateLicenceId = st.RequireId,
            } : null)));
            api.MapPost("/api/Tracker/v1/AddEditStateLicensures", (Me me, List<StateOfLicensureForProfile> rq) =>
            {
                var rows = (rq ?? new List<StateOfLicensureForProfile>()).Where(x => x.IsNew || x.IsEdited).ToList();
                foreach (var x in rows)
                {
                    var st = me.S.State(x.StateId);
                    string error = st == null ? "Unknown state " + x.StateId + "."
                        : st.RequireId && string.IsNullOrWhiteSpace(x.StateLicenceId) ? st.Name + " needs a licence number."
                        : x.IsNew && (me.M.Licensures.Any(l => l.State == x.StateId) || rows.Count(r => r.StateId == x.StateId) > 1) ? st.Name + " is already in your states of licensure."
                        : null;
                    if (error != null)
                    {
                        return Results.BadRequest(error);
                    }
                }
                foreach (var x in rows)
                {
                    var row = me.M.Licensures.FirstOrDefault(l => l.State == x.StateId);
                    if (row == null)
                    {
                        me.M.Licensures.Add(row = new LicensureRec { State = x.StateId });
                    }
                    (row.Licence, row.Due) = (x.StateLicenceId?.Trim(), x.ReportingDueDate);
                }
                return Results.Ok();
            });
            api.MapDelete("/api/Tracker/v1/DeleteStateLicensures", (Me me, int customerStateId) =>
                me.M.Licensures.RemoveAll(l => l.State == customerStateId) > 0 ? Results.Ok() : Results.NotFound());
            api.MapGet("/api/Tracker/v1/GetTrackerExternalCredits", (Me me, int stateId) => Results.Ok(me.M.External.Where(e => e.StateId == stateId)));
            api.MapPost("/api/Tracker/v1/SaveTrackerExternalCredits", (Me me, List<ExternalCredit> rq) =>
            {
                var rows = rq ?? new List<ExternalCredit>();
                if (rows.Any(e => e.Credits <= 0 || string.IsNullOrWhiteSpace(e.Source) || me.S.State(e.StateId) == null || e.Id != 0 && !me.M.External.Any(x => x.Id == e.Id)))
                {
                    return Results.BadRequest("Each credit needs a known state, a source and credits above zero.");
                }
                foreach (var e in rows)
                {
                    var row = me.M.External.FirstOrDefault(x => x.Id == e.Id && e.Id != 0);
                    if (row == null)
                    {
                        me.M.External.Add(row = new ExternalCredit { Id = me.S.NextId(), CustomerId = me.M.Id });
                    }
                    (row.StateId, row.RequirementId, row.Credits, row.Source, row.Requirement) = (e.StateId, e.RequirementId, e.Credits, e.Source.Trim(), e.Requirement);
                }
                return Results.Ok();
            });
            api.MapDelete("/api/Tracker/v1/DeleteExternalCredits", (Me me, int externalCreditId) =>
                me.M.External.RemoveAll(e => e.Id == externalCreditId) > 0 ? Results.Ok() : Results.NotFound());
            api.MapGet("/api/Tracker/v1/GetRegistrationSpecialy", (Me me) => Results.Ok(me.S.Specialties.Select((x, i) =>
                new RegistrationSpecialy { SpecialtyId = (i + 1).ToString(CultureInfo.InvariantCulture), SpecialtyName = x.Name })));
            api.MapGet("/api/Tracker/v1/GetMOCProfile", (Me me) => Results.Ok(Moc(me.S, me.M)));
            api.MapPut("/api/Tracker/v2/PutMOCProfile", (Me me, MocProfileUpdateRequest rq) =>
            {
                var sp = me.S.Specialty(rq?.Specialty);
                if (sp == null || !string.IsNullOrEmpty(rq.Specialty2) && me.S.Specialty(rq.Specialty2) == null)
                {
                    return Results.BadRequest("Unknown specialty.");
                }
                me.M.Moc ??= new MocRec { Cycle = sp.Moc?.Years ?? 10 };
                (me.M.Moc.Specialty, me.M.Moc.Specialty2, me.M.Moc.Certified, me.M.Moc.Certified2, me.M.Moc.Board, me.M.Moc.Due) =
                    (sp.Name, rq.Specialty2, rq.SpecialtyCertified, rq.SpecialtyCertified2, rq.BoardCertified, rq.SpecialtyBoardReportingDueDate);
                me.M.Moc.Cycle = sp.Moc?.Years ?? me.M.Moc.Cycle;
                return Results.Ok();
            });
            api.MapGet("/api/mobile/Transcript", (Me me, string specialtyGuid, string startDate, string endDate) =>
            {
                if (Store.NonCmeOnly(me.M))
                {
                    return Results.StatusCode(403);
                }
                if (Dates(startDate, endDate) is not var (from, to))
                {
                    return Results.BadRequest("startDate and endDate must be dates.");
                }
                var sp = me.S.Specialties.FirstOrDefault(x => string.Equals(Store.G("specialty", x.Name).ToString(), specialtyGuid, StringComparison.OrdinalIgnoreCase));
                var credits = me.M.Credits.Where(c => c.Date.Date >= from && c.Date.Date <= to && (sp == null || c.Acronym == sp.Acronym)).OrderBy(c => c.Date).ToList();
                var lines = new List<string>
                {
                    "Transcript of credits", "", me.M.Salutation + " " + me.M.FullName + ", " + me.M.Credentials, me.M.Address + ", " + me.M.City + ", " + me.M.State + " " + me.M.Zip,
                    me.M.Email, "", "Period: " + from.ToString("MM/dd/yyyy", Store.Inv) + " - " + to.ToString("MM/dd/yyyy", Store.Inv) + "   Specialty: " + (sp?.Name ?? "All"), "",
                };
                lines.AddRange(credits.Select(c => c.Date.ToString("MM/dd/yyyy", Store.Inv) + "   " + c.Credits.ToString("0.00", Store.Inv) + "   " + c.Title));
                lines.Add("");
                lines.Add("Total credits: " + credits.Sum(c => c.Credits).ToString("0.00", Store.Inv));
                return Results.File(Media.Pdf(lines), "application/pdf", "transcript.pdf");
            });
        }

        /// <summary>Two dates of a query (MM/dd/yyyy, optionally with time), or null.</summary>
        private static (DateTime, DateTime)? Dates(string from, string to)
        {
            static DateTime? D(string v) => DateTime.TryParse(v, Store.Inv, DateTimeStyles.None, out var d) || DateTime.TryParse(v, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ? d.Date : null;
            return D(from) is { } f && D(to) is { } t ? (f, t) : null;
        }

        private static string Label(string name, DateTime from, DateTime to) => name + " (" + from.ToString("MM/dd/yyyy", Store.Inv) + " - " + to.ToString("MM/dd/yyyy", Store.Inv) + ")";

        private static Dictionary<string, Dictionary<string, DateTime>> Periods(DateTime? due, int cycleYears)
        {
            var periods = new Dictionary<string, Dictionary<string, DateTime>>();
            if (due != null && cycleYears > 0)
            {
                var start = due.Value.Date.AddYears(-cycleYears).AddDays(1);
                periods[Label("Reporting Cycle", start, due.Value.Date)] = new() { ["StartDate"] = start, ["EndDate"] = due.Value.Date };
            }
            var year = new DateTime(DateTime.Today.Year, 1, 1);
            periods[Label("This Year", year, year.AddYears(1).AddDays(-1))] = new() { ["StartDate"] = year, ["EndDate"] = year.AddYears(1).AddDays(-1) };
            return periods;
        }

        private static (string Years, string Months, string Days) Countdown(DateTime? due)
        {
            if (due == null || due.Value.Date < DateTime.Today)
            {
                return ("0", "0", "0");
            }
            var months = (due.Value.Year - DateTime.Today.Year) * 12 + due.Value.Month - DateTime.Today.Month;
            if (DateTime.Today.AddMonths(months) > due.Value.Date)
            {
                months--;
            }
            var days = (due.Value.Date - DateTime.Today.AddMonths(months)).Days;
            return ((months / 12).ToString(Store.Inv), (months % 12).ToString(Store.Inv), days.ToString(Store.Inv));
        }

        private static MocProfile Moc(Store s, MemberRec m) => m.Moc == null ? new MocProfile() : new MocProfile
        {
            Specialty = m.Moc.Specialty, SpecialtyAcronym = s.Specialty(m.Moc.Specialty)?.Acronym, Specialty2 = m.Moc.Specialty2, SpecialtyCertified = m.Moc.Certified,
            SpecialtyCertified2 = m.Moc.Certified2, BoardCertified = m.Moc.Board, SpecialtyBoardReportingDueDate = m.Moc.Due?.ToString("MM/dd/yyyy", Store.Inv),
            SpecialtyReportingCycle = m.Moc.Cycle,
        };

        /// <summary>The member's credit tracker: per licensed state and for the MOC board, computed from earned and external credits.</summary>
        public static CreditTracker Tracker(Store s, MemberRec m)
        {
            var year = new DateTime(DateTime.Today.Year, 1, 1);
            var states = new ObservableCollection<CmeCeStateList>();
            foreach (var lic in m.Licensures)
            {
                var st = s.State(lic.State);
                var cd = Countdown(lic.Due);
                states.Add(new CmeCeStateList
                {
                    StateId = st.Id, StateLicenseId = lic.Licence, StateName = st.Name, StateReportingDueDate = lic.Due, DeadLine = lic.Due?.ToString("MM/dd/yyyy", Store.Inv),
                    Years = cd.Years, Months = cd.Months, Days = cd.Days, TimePeriod = Periods(lic.Due, st.Cycle), StateRequiredCredits = st.Required,
                    stateExternalCredits = m.External.Where(e => e.StateId == st.Id).ToList(), ReportingCycle = st.Cycle > 0 ? st.Cycle + " Years" : null,
                });
            }
            var tracker = new CreditTracker
            {
                CustomerID = m.Id,
                CMECE = new CMECE { CmeCeStateList = states, JalneviaCreditsEarned = Store.CreditsBetween(m, year, year.AddYears(1).AddDays(-1)), OtherCreditsEarned = m.External.Sum(e => e.Credits) },
                IsMocEnabled = m.Moc?.Certified == true,
                SiteCoreData = s.TrackerText,
                DefaultTimePeriod = m.Period,
            };
            if (tracker.IsMocEnabled)
            {
                var sp = s.Specialty(m.Moc.Specialty);
                var cd = Countdown(m.Moc.Due);
                tracker.MOC = new MOC
                {
                    TimePeriod = Periods(m.Moc.Due, m.Moc.Cycle), JalneviaCreditsEarned = Store.CreditsBetween(m, year, year.AddYears(1).AddDays(-1), sp?.Acronym ?? ""),
                    MocProfile = Moc(s, m), DeadLine = m.Moc.Due?.ToString("MM/dd/yyyy", Store.Inv), Years = cd.Years, Months = cd.Months, Days = cd.Days, MOCItemSpecialtyAcronym = sp?.Acronym,
                    MOCDataSheet = sp?.Moc == null ? null : new MOCDataSheet
                    {
                        Specialty = sp.Name, Board = sp.Board, TerminologyVerbiage = sp.Moc.Verbiage, RequiredPoints = sp.Moc.Points, Units = sp.Moc.Units,
                        MOCPart2PointsRequired = sp.Moc.Part2, CMECreditsRequired = sp.Moc.Cme, CertificationCycleyears = sp.Moc.Years, NotesSection2 = sp.Moc.Notes2, NotesSection3 = sp.Moc.Notes3,
                    },
                };
            }
            return tracker;
        }
    }
}
