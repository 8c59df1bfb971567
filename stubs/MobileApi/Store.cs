// Stand-in for the app's server (the backend behind IMobileApi, not reachable from here): the data it holds.
// Seed records read from seed.json (dates given as numbers are days from today), the in-memory state every
// endpoint reads and changes, and the rules shared by several areas (access, credits, lecture rows).
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using ApiSDK.MyLibrary;
using ApiSDK.Tracker;

namespace MobileApi
{
    /// <summary>
    /// The whole server state: the seed catalogue plus everything members change, kept in memory.
    /// Requests run one at a time (see Server), so plain collections are enough.
    /// </summary>
    internal sealed class Store
    {
        /// <summary>The invariant culture used for every number and date written as text.</summary>
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Creator id of the system ("By BelneLio") playlists, the app's CreatedByEnum.BelneLio.</summary>
        public const int SystemCreator = 1;

        /// <summary>Ids of the two virtual system playlists whose lectures come from a search.</summary>
        public const int MostPopularId = 9001, ReadyForTestingId = 9002;

        /// <summary>Key that signs access tokens and media links; new on every start.</summary>
        public readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

        /// <summary>How long an access token lasts.</summary>
        public TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        public List<SpecialtySeed> Specialties { get; set; } = new();
        public List<SpeakerSeed> Speakers { get; set; } = new();
        public List<string> Institutions { get; set; } = new();
        public List<string> Qualifiers { get; set; } = new();
        public List<TopicSeed> Topics { get; set; } = new();
        public List<TopicSeed> StateRequirements { get; set; } = new();
        public List<LectureSeed> Lectures { get; set; } = new();
        public List<TestSeed> Tests { get; set; } = new();
        public List<EvalSeed> Evaluation { get; set; } = new();
        public List<StateSeed> States { get; set; } = new();
        public List<PlaylistRec> Playlists { get; set; } = new();
        public List<IssueSeed> Issues { get; set; } = new();
        public List<MemberRec> Members { get; set; } = new();
        public List<InboxSeed> Inbox { get; set; } = new();
        public Dictionary<string, Dictionary<string, JsonElement>> Features { get; set; } = new();
        public int QuickGuidePages { get; set; }
        public DataFromSc TrackerText { get; set; }
        public Dictionary<string, string> NonCmeText { get; set; } = new();

        /// <summary>Refresh token -> member id and the id of the access token issued with it.</summary>
        public readonly Dictionary<string, (int Member, string Jti)> RefreshTokens = new();

        /// <summary>Ids of access tokens ended by LogOut or Refresh.</summary>
        public readonly HashSet<string> RevokedTokens = new();

        /// <summary>Phones registered for push, by device id.</summary>
        public readonly Dictionary<string, DeviceRec> Devices = new();

        /// <summary>Mail the server "sent" (password resets, trial notices), newest last.</summary>
        public readonly List<(string To, string Subject, DateTime Date)> Outbox = new();

        /// <summary>Texts posted to /services/feedback.</summary>
        public readonly List<(int Member, string Text, DateTime Date)> Feedback = new();

        private int _nextId = 20000;

        /// <summary>Reads seed.json (or the given file) and turns seed-only fields into state.</summary>
        public static Store Load(string path)
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };
            options.Converters.Add(new DayOffsetConverter());
            options.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase));
            var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options);
            foreach (var m in s.Members)
            {
                foreach (var p in m.Playlists)
                {
                    p.Id = s.NextId();
                    p.Owner = m.Id;
                    p.Group ??= "my";
                    s.Playlists.Add(p);
                }
                m.Playlists = null;
                foreach (var row in m.LibrarySeed)
                {
                    row.Added = row.Added == default ? DateTime.Now : row.Added;
                    row.LastAccess = row.Status > 0 ? row.Added.AddDays(1) : null;
                    m.Library[row.Lecture] = row;
                    if (row.Passed != null)
                    {
                        var l = s.Lecture(row.Lecture);
                        var test = s.Tests.FirstOrDefault(t => t.Lecture == l.Id && t.Type == 2);
                        if (test != null)
                        {
                            m.Attempts.Add(test.Perfect(s.NextId(), row.Passed.Value));
                        }
                        row.Complete = row.Passed;
                        s.AddCredit(m, l, null, row.Passed.Value);
                    }
                    if (row.Rating != null)
                    {
                        s.Lecture(row.Lecture).Ratings[m.Id] = row.Rating.Value;
                    }
                }
                m.External.ForEach(e => { e.Id = s.NextId(); e.CustomerId = m.Id; });
                foreach (var ci in m.Issues.Where(ci => ci.Status == 2))
                {
                    var issue = s.Issues.First(i => i.Id == ci.Issue);
                    s.AddCredit(m, null, issue, issue.Created.AddDays(30));
                }
            }
            foreach (var p in s.Playlists)
            {
                p.Updated = p.Created;
            }
            return s;
        }

        /// <summary>A fresh id for records made at run time.</summary>
        public int NextId() => ++_nextId;

        /// <summary>The lecture with this id, or null.</summary>
        public LectureSeed Lecture(long id) => Lectures.FirstOrDefault(l => l.Id == id);

        /// <summary>The specialty with this name (any case), or null.</summary>
        public SpecialtySeed Specialty(string name) => Specialties.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>The state of licensure with this id, or null.</summary>
        public StateSeed State(int id) => States.FirstOrDefault(x => x.Id == id);

        /// <summary>A stable Guid for a seed item, made from its kind and name.</summary>
        public static Guid G(string kind, string name) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(kind + ":" + name)));

        /// <summary>Whether the member is inside the free-trial dates today.</summary>
        public static bool InTrial(MemberRec m) => m.TrialEnd != null && DateTime.Today >= m.TrialStart.Date && DateTime.Today <= m.TrialEnd.Value.Date;

        /// <summary>Live products of the member (not expired).</summary>
        public static IEnumerable<ProductRec> LiveProducts(MemberRec m) => m.Products.Where(p => p.Expires == null || p.Expires.Value.Date >= DateTime.Today);

        /// <summary>Whether a live subscription covers every lecture.</summary>
        public static bool Subscribed(MemberRec m) => LiveProducts(m).Any(p => p.Subscription);

        /// <summary>Whether the member's only live products are non-CME ones (no tracker, no post-tests).</summary>
        public static bool NonCmeOnly(MemberRec m) => LiveProducts(m).Any(p => p.NonCme) && !LiveProducts(m).Any(p => !p.NonCme);

        /// <summary>Purchase state of a lecture: 0 none, 1 pending, 2 completed.</summary>
        public static int PurchaseState(MemberRec m, int lecture) =>
            m.Purchases.Any(p => p.LectureId == lecture && p.Status == "completed") ? 2 : m.Purchases.Any(p => p.LectureId == lecture && p.Status == "pending") ? 1 : 0;

        /// <summary>Access rule: free content, a live subscription, the trial, or a completed purchase.</summary>
        public static bool HasAccess(MemberRec m, LectureSeed l) => l.Free || Subscribed(m) || InTrial(m) || PurchaseState(m, l.Id) == 2;

        /// <summary>Whether the lecture's credit period is over for this member (CRNA members use the CRNA date).</summary>
        public static bool Expired(MemberRec m, LectureSeed l) => (m.IsCrna ? l.ExpiresCrna ?? l.Expires : l.Expires) < DateTime.Now;

        /// <summary>Credits the lecture gives this member.</summary>
        public static decimal CreditsFor(MemberRec m, LectureSeed l) => m.IsCrna ? l.CreditsCrna ?? l.Credits : l.Credits;

        /// <summary>Records credits earned for a passed lecture or issue post-test.</summary>
        public void AddCredit(MemberRec m, LectureSeed l, IssueSeed issue, DateTime date)
        {
            var title = l?.Plain ?? ("CD " + issue.Adf + ": " + issue.Name);
            var specialty = Specialty(l?.Specialty ?? issue.Specialty);
            var credits = l != null ? CreditsFor(m, l) : m.IsCrna ? issue.CreditsCrna ?? issue.Credits : issue.Credits;
            m.Credits.Add(new CreditRec { Lecture = l?.Id ?? 0, Issue = issue?.Id ?? 0, Title = title, Credits = credits, Date = date, Acronym = specialty?.Acronym });
        }

        /// <summary>Sum of credits the member earned between two dates (inclusive days), optionally for one specialty acronym.</summary>
        public static decimal CreditsBetween(MemberRec m, DateTime from, DateTime to, string acronym = null) =>
            m.Credits.Where(c => c.Date.Date >= from.Date && c.Date.Date <= to.Date && (acronym == null || string.Equals(c.Acronym, acronym, StringComparison.OrdinalIgnoreCase))).Sum(c => c.Credits);

        /// <summary>Average member rating of a lecture, or null when nobody rated it.</summary>
        public static double? Rating(LectureSeed l) => l.Ratings.Count == 0 ? null : Math.Round(l.Ratings.Values.Average(), 1);

        /// <summary>How popular a lecture is: members holding it in their library plus plays.</summary>
        public int Popularity(LectureSeed l) => Members.Count(m => m.Library.ContainsKey(l.Id)) + l.Plays;

        /// <summary>The member's library row of a lecture, made (and added to the library) on first use when add is set.</summary>
        public static LibRow Row(MemberRec m, int lecture, bool add)
        {
            if (!m.Library.TryGetValue(lecture, out var row) && add)
            {
                row = new LibRow { Lecture = lecture, Added = DateTime.Now };
                m.Library[lecture] = row;
            }
            return row;
        }

        /// <summary>The text shown for a library status.</summary>
        public static string StatusText(int status) => status switch { 1 => "In Progress", 2 => "Listened", 3 => "Completed", _ => "Not Started" };

        /// <summary>The lecture as the app's LibraryForSP row, joined with the member's library state.</summary>
        public LibraryForSP Row(MemberRec m, LectureSeed l, string baseUrl, int total = 0)
        {
            m.Library.TryGetValue(l.Id, out var row);
            var speakers = l.Speakers.Select(i => Speakers[i - 1]).ToList();
            var status = row?.Status ?? 0;
            return new LibraryForSP
            {
                CustomerId = m.Id,
                LectureId = l.Id,
                Status = status,
                StatusFriendly = StatusText(status),
                Bookmark = row?.Bookmark ?? 0,
                IsArchived = row?.Archived ?? false,
                PurchaseState = PurchaseState(m, l.Id),
                Pubdate = l.Pub,
                Rating = Rating(l),
                IsNew = l.Pub >= DateTime.Today.AddDays(-60) && status == 0 ? 1 : 0,
                LectureCredits = l.Credits.ToString("0.##", Inv),
                LectureCreditsCrna = (l.CreditsCrna ?? l.Credits).ToString("0.##", Inv),
                ProductId = "lecture_" + l.Id,
                WideImageUrl = baseUrl + "/media/images/lecture-" + l.Id + ".png",
                IsFreeContent = l.Free,
                LectureDisclaimers = "The speakers have no relevant financial relationships to disclose.",
                LectureExpirationDate = l.Expires.ToString("MM/dd/yyyy hh:mm:ss tt", Inv),
                LectureExpirationDateCrna = (l.ExpiresCrna ?? l.Expires).ToString("MM/dd/yyyy hh:mm:ss tt", Inv),
                LectureLength = l.Length,
                LectureName = l.Name,
                LectureSpeakers = string.Join("; ", speakers.Select(x => x.Name + ", " + x.Credentials)),
                LectureSpecialty = l.Specialty,
                LectureSummary = l.Summary,
                LectureEducationObjectives = l.Objectives,
                LectureAcknowledgement = "Recorded at " + string.Join(", ", l.Institutions.Select(i => Institutions[i - 1])) + ".",
                LectureSuggestedReading = "Guidelines on " + string.Join(", ", l.Subtopics) + ".",
                SpeakerCredentials = string.Join("; ", speakers.Select(x => x.Credentials)),
                SpecialtyName = l.Specialty,
                AccessStatus = HasAccess(m, l) ? LectureAccessStatus.HasAccess : LectureAccessStatus.NoAccess,
                TotalCount = total,
            };
        }
    }

    /// <summary>Reads seed dates: a number is days from today, a string is a date.</summary>
    internal sealed class DayOffsetConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            reader.TokenType == JsonTokenType.Number ? DateTime.Today.AddDays(reader.GetInt32()).AddHours(12) : DateTime.Parse(reader.GetString(), Store.Inv);

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) => writer.WriteStringValue(value);
    }

    /// <summary>A specialty with its board and MOC data sheet.</summary>
    internal sealed class SpecialtySeed
    {
        public string Name { get; set; }
        public string Acronym { get; set; }
        public string Color { get; set; }
        public string Board { get; set; }
        public string BoardCode { get; set; }
        public MocSeed Moc { get; set; }
    }

    /// <summary>A board's MOC requirements.</summary>
    internal sealed class MocSeed
    {
        public string Verbiage { get; set; }
        public string Points { get; set; }
        public string Units { get; set; }
        public int Part2 { get; set; }
        public int Cme { get; set; }
        public int Years { get; set; }
        public string Notes2 { get; set; }
        public string Notes3 { get; set; }
    }

    /// <summary>A speaker (id = position in the seed list, from 1).</summary>
    internal sealed class SpeakerSeed
    {
        public string Name { get; set; }
        public string Credentials { get; set; }
    }

    /// <summary>A topic (or a state requirement) with the subtopic names lectures carry.</summary>
    internal sealed class TopicSeed
    {
        public string Name { get; set; }
        public List<string> Subtopics { get; set; } = new();
    }

    /// <summary>A lecture of the catalogue; ratings and plays change at run time.</summary>
    internal sealed class LectureSeed
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Specialty { get; set; }
        public List<int> Speakers { get; set; } = new();
        public List<string> Topics { get; set; } = new();
        public List<string> Subtopics { get; set; } = new();
        public List<int> Institutions { get; set; } = new();
        public List<int> Qualifies { get; set; } = new();
        public DateTime Pub { get; set; }
        public DateTime Expires { get; set; }
        public DateTime? ExpiresCrna { get; set; }
        public decimal Credits { get; set; }
        public decimal? CreditsCrna { get; set; }
        public int Length { get; set; }
        public bool Free { get; set; }
        public bool BoardReview { get; set; }
        public string Summary { get; set; }
        public string Objectives { get; set; }
        public readonly Dictionary<int, int> Ratings = new();
        public int Plays;

        /// <summary>The name without markup.</summary>
        public string Plain => System.Text.RegularExpressions.Regex.Replace(Name, "<.*?>", "");
    }

    /// <summary>A pre-test (type 1) or post-test (type 2) of a lecture or a CD issue; questions are [text, answers...], "*" marks right answers.</summary>
    internal sealed class TestSeed
    {
        public int Lecture { get; set; }
        public int Issue { get; set; }
        public short Type { get; set; }
        public decimal Pass { get; set; }
        public List<List<string>> Questions { get; set; } = new();

        /// <summary>Test id: lecture or issue id times ten plus the type (issues are offset by 5000).</summary>
        public int Id => (Lecture > 0 ? Lecture : 5000 + Issue) * 10 + Type;

        /// <summary>Id of question q (0-based).</summary>
        public int QuestionId(int q) => Id * 10 + q + 1;

        /// <summary>Id of answer a of question q (0-based).</summary>
        public int AnswerId(int q, int a) => QuestionId(q) * 10 + a + 1;

        /// <summary>A submitted attempt with every right answer chosen (used for seed history).</summary>
        public AttemptRec Perfect(int id, DateTime date)
        {
            var a = new AttemptRec { Id = id, TestId = Id, Submitted = true, Passed = true, Score = 100, Date = date };
            for (var q = 0; q < Questions.Count; q++)
            {
                a.Answers[QuestionId(q)] = Enumerable.Range(1, Questions[q].Count - 1).Where(i => Questions[q][i].StartsWith('*')).Select(i => AnswerId(q, i - 1)).ToHashSet();
            }
            return a;
        }
    }

    /// <summary>An evaluation question shown after every lecture or issue with a post-test.</summary>
    internal sealed class EvalSeed
    {
        public string Text { get; set; }
        public ApiSDK.Accreditation.EvaluationQuestionTemplateType Template { get; set; }
        public bool Multiple { get; set; }
        public bool Comment { get; set; }
        public bool PerSpeaker { get; set; }
        public List<string> Answers { get; set; } = new();
    }

    /// <summary>A state of licensure: required credits per reporting cycle (years; 0 = none) and its requirements.</summary>
    internal sealed class StateSeed
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbr { get; set; }
        public bool RequireId { get; set; }
        public int Required { get; set; }
        public int Cycle { get; set; }
        public List<string> Requirements { get; set; } = new();
    }

    /// <summary>
    /// A playlist. Owner 0 = system playlist in group subscriptions, boardReviews, collection, renroria, melririx or
    /// continuum; otherwise the member's own ("my", or "auto" for an auto-updating one with its saved Query).
    /// </summary>
    internal sealed class PlaylistRec
    {
        public int Id { get; set; }
        public int Owner { get; set; }
        public string Name { get; set; }
        public string Group { get; set; }
        public string Collection { get; set; }
        public string Specialty { get; set; }
        public List<int> Lectures { get; set; } = new();
        public bool Archived { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public SearchRequest Query { get; set; }
    }

    /// <summary>A CD issue with its written summary lines and the lectures it covers.</summary>
    internal sealed class IssueSeed
    {
        public int Id { get; set; }
        public string Specialty { get; set; }
        public string Volume { get; set; }
        public string Number { get; set; }
        public string Adf { get; set; }
        public string Name { get; set; }
        public decimal Credits { get; set; }
        public decimal? CreditsCrna { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expires { get; set; }
        public List<int> Lectures { get; set; } = new();
        public List<string> Summary { get; set; } = new();
    }

    /// <summary>An inbox message for one member, or for all (Member 0).</summary>
    internal sealed class InboxSeed
    {
        public int Id { get; set; }
        public int Member { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>A member: account, profile, preferences, products, and everything stored per member.</summary>
    internal sealed class MemberRec
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string TempPassword { get; set; }
        public string Salutation { get; set; }
        public string First { get; set; }
        public string Mi { get; set; }
        public string Last { get; set; }
        public string Credentials { get; set; }
        public string Prof { get; set; }
        public string CrnaId { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string County { get; set; }
        public string Specialty { get; set; }
        public string Specialty2 { get; set; }
        public bool Certified { get; set; }
        public string Board { get; set; }
        public DateTime? Birth { get; set; }
        public bool CdMember { get; set; }
        public bool? CdOptOut { get; set; }
        /// <summary>How the member's lectures ship: "CD" or "MP3" (the default).</summary>
        public string Media { get; set; } = "MP3";
        public bool Autoplay { get; set; }
        public bool ArchiveOnExpire { get; set; }
        public bool ArchiveOnPass { get; set; }
        public bool ArchiveOldEnabled { get; set; }
        public string ArchiveOldMonths { get; set; }
        public string Period { get; set; }
        public List<string> Interests { get; set; } = new();
        public List<string> Cobrands { get; set; } = new();
        public DateTime TrialStart { get; set; }
        public DateTime? TrialEnd { get; set; }
        public bool TrialPostTestUsed { get; set; }
        public bool TrialMailSent { get; set; }
        public List<ProductRec> Products { get; set; } = new();
        [JsonPropertyName("library")]
        public List<LibRow> LibrarySeed { get; set; } = new();
        public List<PlaylistRec> Playlists { get; set; } = new();
        public List<LicensureRec> Licensures { get; set; } = new();
        public List<ExternalCredit> External { get; set; } = new();
        public MocRec Moc { get; set; }
        public List<CustomerIssueRec> Issues { get; set; } = new();
        public readonly Dictionary<int, LibRow> Library = new();
        public readonly List<AttemptRec> Attempts = new();
        public readonly List<CreditRec> Credits = new();
        public readonly List<PurchaseRec> Purchases = new();
        public readonly HashSet<(int Type, int Id)> Evaluated = new();
        public readonly List<ApiSDK.Accreditation.TestEvaluationResponse> EvaluationAnswers = new();
        public readonly Dictionary<int, (DateTime Date, int Lecture)> LastPlayed = new();

        /// <summary>Whether the member is a nurse anesthetist (CRNA credits and dates apply).</summary>
        public bool IsCrna => string.Equals(Prof, "CRNA", StringComparison.OrdinalIgnoreCase);

        /// <summary>First, middle initial and last name.</summary>
        public string FullName => string.Join(" ", new[] { First, Mi, Last }.Where(x => !string.IsNullOrEmpty(x)));
    }

    /// <summary>A product the member bought (subscription or single lecture order).</summary>
    internal sealed class ProductRec
    {
        public string Name { get; set; }
        public int Order { get; set; }
        public DateTime Bought { get; set; }
        public DateTime? Expires { get; set; }
        public bool Subscription { get; set; }
        public bool NonCme { get; set; }
    }

    /// <summary>A lecture in a member's library with the member's progress on it.</summary>
    internal sealed class LibRow
    {
        public int Lecture { get; set; }
        public int Status { get; set; }
        public int Bookmark { get; set; }
        public bool Archived { get; set; }
        public DateTime Added { get; set; }
        public DateTime? Passed { get; set; }
        public int? Rating { get; set; }
        public DateTime? LastAccess { get; set; }
        public DateTime? InProgress { get; set; }
        public DateTime? Listened { get; set; }
        public DateTime? Complete { get; set; }
        public int Downloads { get; set; }
    }

    /// <summary>A state the member is licensed in.</summary>
    internal sealed class LicensureRec
    {
        public int State { get; set; }
        public string Licence { get; set; }
        public DateTime? Due { get; set; }
    }

    /// <summary>The member's MOC (board) profile.</summary>
    internal sealed class MocRec
    {
        public string Specialty { get; set; }
        public string Specialty2 { get; set; }
        public bool Certified { get; set; }
        public bool Certified2 { get; set; }
        public string Board { get; set; }
        public DateTime? Due { get; set; }
        public int Cycle { get; set; }
    }

    /// <summary>A CD issue the member receives: status 0 not started, 1 in progress, 2 completed, 3 unavailable.</summary>
    internal sealed class CustomerIssueRec
    {
        public int Issue { get; set; }
        public int Status { get; set; }
        public bool Reviewed { get; set; }
        public bool Purchased { get; set; } = true;
    }

    /// <summary>A test attempt: chosen answer ids per question id.</summary>
    internal sealed class AttemptRec
    {
        public int Id;
        public int TestId;
        public Dictionary<int, HashSet<int>> Answers = new();
        public bool Submitted;
        public bool Passed;
        public decimal Score;
        public DateTime Date;
    }

    /// <summary>Credits earned by passing a lecture or issue post-test.</summary>
    internal sealed class CreditRec
    {
        public int Lecture;
        public int Issue;
        public string Title;
        public string Acronym;
        public decimal Credits;
        public DateTime Date;
    }

    /// <summary>A single-lecture in-app purchase: pending, completed or cancelled.</summary>
    internal sealed class PurchaseRec
    {
        public Guid Id;
        public int LectureId;
        public string TransactionId;
        public string Status;
        public DateTime Started;
        public int Order;
    }

    /// <summary>A phone registered for push messages.</summary>
    internal sealed class DeviceRec
    {
        public string DeviceId;
        public string Token;
        public string Platform;
        public string AppVersion;
        public string AppId;
        public int Member;
        public DateTime? LastNotification;
        public ApiSDK.Login.NotificationScheduleRequest Schedule;
    }
}
