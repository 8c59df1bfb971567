// Stand-in for the app's server (the backend behind IMobileApi, not reachable from here): library and search routes.
// The member's library and the catalogue filtered (SearchRequest.Filters), sorted and paged; lecture state per member
// (add, archive, rating, bookmark, status, plays); lookups, discovery, most popular, ready for testing, recommended,
// and the audio links.
using System.Globalization;
using ApiSDK;
using ApiSDK.DiscoverabilitySearch;
using ApiSDK.MyLibrary;
using ApiSDK.MyLibrary.Overflowmenu;
using ApiSDK.Search;

namespace MobileApi
{
    /// <summary>Library, search, lookup and lecture-state routes of IMobileApi.</summary>
    internal static class LibraryApi
    {
        /// <summary>Body of SetLectureArchive (its SDK class has only a constructor whose names differ from the members).</summary>
        public sealed record ArchiveBody(List<int> Lectures, bool Archived);

        /// <summary>Maps the routes.</summary>
        public static void Map(RouteGroupBuilder api, RouteGroupBuilder anon)
        {
            api.MapPost("/api/MyLibrary/v2/GetLibraryLectures", (Me me, SearchRequest rq) => Results.Ok(Page(me, Query.Run(me.S, me.M, rq, true), rq?.PageNumber ?? 1, rq?.PageSize ?? 0)));
            api.MapPost("/api/MyLibrary/GetLibraryLectures", (Me me, SearchRequest rq) => Results.Ok(Page(me, Query.Run(me.S, me.M, rq, true), rq?.PageNumber ?? 1, rq?.PageSize ?? 0)));
            api.MapPost("/api/search/v2/searchpost", (Me me, SearchRequest rq) => Results.Ok(Page(me, Query.Run(me.S, me.M, rq, false), rq?.PageNumber ?? 1, rq?.PageSize ?? 0)));
            api.MapPost("/api/search/searchget", (Me me, SearchRequest rq) => Results.Ok(Page(me, Query.Run(me.S, me.M, rq, false), rq?.PageNumber ?? 1, rq?.PageSize ?? 0)));
            api.MapPost("/api/search/v2/SearchReadyForTest", (Me me, ReadyForTestingRequest rq) =>
            {
                var q = new SearchRequest { SortField = rq?.SortField ?? SearchFields.DatePublished, SortDirection = rq?.SortDirection ?? SortDirectionEnum.Desc };
                return Results.Ok(Page(me, Query.Sort(me.S, me.M, ReadyForTesting(me.S, me.M), q, true, null), rq?.PageNumber ?? 1, rq?.PageSize ?? 0));
            });
            api.MapGet("/api/search/v3/SearchMostPopularLibrary", (Me me, string speciality, int PageNumber, int PageSize) =>
                Results.Ok(Page(me, MostPopular(me.S, me.M, speciality, true), PageNumber, PageSize)));
            api.MapGet("/api/search/v3/SearchMostPopularCatalog", (Me me, string speciality, int PageNumber, int PageSize) =>
            {
                var all = MostPopular(me.S, me.M, speciality, false);
                return Results.Ok(new MostPopularResponse { MostPopularLectures = Page(me, all, PageNumber, PageSize), TotalResults = all.Count });
            });
            api.MapPost("/api/MyLibrary/Recommendedforyou", (Me me, RecommendationRequest rq) =>
            {
                var interests = string.IsNullOrWhiteSpace(rq?.ScopeOfPracticeString) ? me.M.Interests : rq.ScopeOfPracticeString.Split(',', ';', '&').Select(x => x.Trim()).ToList();
                var found = me.S.Lectures.Where(l => interests.Any(i => l.Topics.Concat(l.Subtopics).Contains(i, StringComparer.OrdinalIgnoreCase)))
                    .Where(l => !Store.Expired(me.M, l)).OrderByDescending(l => l.Pub).ToList();
                var size = rq?.PageSize > 0 ? rq.PageSize : 20;
                return Results.Ok(new RecommendationResponse
                {
                    TotalResults = found.Count,
                    Recommendations = found.Skip((Math.Max(1, rq?.PageNumber ?? 1) - 1) * size).Take(size)
                        .Select(l => new Recommendation { LectureAssociated = Snake(me.S, me.M, l, found.Count), AccessStatus = Store.HasAccess(me.M, l) ? 0 : 1 }).ToList(),
                });
            });
            api.MapGet("/api/MyLibrary/GetLibraryLectureByID", (Me me, int lectureId) =>
                me.S.Lecture(lectureId) is { } l ? Results.Ok(me.S.Row(me.M, l, me.Base, 1)) : Results.NotFound());
            api.MapPost("/api/MyLibrary/V2/AddLecturesToLibrary", (Me me, AddUpdateLecturesRequest rq) =>
            {
                var ids = rq?.Lectures ?? new List<int>();
                if (ids.Count == 0 || ids.Any(id => me.S.Lecture(id) == null))
                {
                    return Results.NotFound("Unknown lecture.");
                }
                var rows = ids.Select(id => Store.Row(me.M, id, true)).ToList();
                rows.ForEach(r => r.Archived = false);
                return Results.Ok(Library(me.M, rows.Last()));
            });
            api.MapDelete("/api/MyLibrary/DeleteLectures", (Me me, long lectureId) =>
            {
                if (!me.M.Library.Remove((int)lectureId))
                {
                    return Results.NotFound();
                }
                foreach (var p in me.S.Playlists.Where(p => p.Owner == me.M.Id))
                {
                    p.Lectures.Remove((int)lectureId);
                }
                return Results.Ok(new DownloadLectureAudio { expirationDate = DateTime.Now });
            });
            api.MapPut("/api/MyLibrary/SetLectureArchive", (Me me, ArchiveBody rq) =>
            {
                var rows = (rq?.Lectures ?? new List<int>()).Select(id => Store.Row(me.M, id, false)).ToList();
                if (rows.Count == 0 || rows.Any(r => r == null))
                {
                    return Results.Json(false, statusCode: 404);
                }
                rows.ForEach(r => r.Archived = rq.Archived);
                return Results.Json(true);
            });
            api.MapPost("/api/MyLibrary/SetLectureRating", (Me me, LectureRatingRequest rq) => Rate(me, rq));
            api.MapPut("/api/MyLibrary/UpdateLectureRating", (Me me, LectureRatingRequest rq) => Rate(me, rq));
            api.MapPost("/api/mobile/SetBookmark", (Me me, BookmarkRequest rq) =>
            {
                var l = me.S.Lecture(rq?.Lecture ?? 0);
                if (l == null || rq.Bookmark < 0 || rq.Bookmark > l.Length)
                {
                    return Results.BadRequest(new { message = "Unknown lecture or bookmark past its end." });
                }
                var row = Store.Row(me.M, l.Id, true);
                row.Bookmark = rq.Bookmark;
                row.LastAccess = DateTime.Now;
                return Results.Ok(new { lecture = l.Id, bookmark = row.Bookmark });
            });
            api.MapPost("/api/MyLibrary/V1/ChangeStatus", (Me me, ChangeStatusRequest rq) =>
            {
                if (me.S.Lecture(rq?.LectureId ?? 0) == null || rq.Status < 0 || rq.Status > 3)
                {
                    return Results.BadRequest(new { message = "Unknown lecture or status." });
                }
                var row = Store.Row(me.M, rq.LectureId, true);
                row.Status = rq.Status;
                row.LastAccess = DateTime.Now;
                if (rq.Status == 1)
                {
                    row.InProgress ??= DateTime.Now;
                }
                else if (rq.Status == 2)
                {
                    row.Listened ??= DateTime.Now;
                }
                else if (rq.Status == 3)
                {
                    row.Complete ??= DateTime.Now;
                }
                return Results.Ok(new { lectureId = rq.LectureId, status = row.Status, statusFriendly = Store.StatusText(row.Status) });
            });
            api.MapGet("/api/MyLibrary/DownloadLectureAudio", (Me me, long lectureId) =>
            {
                var l = me.S.Lecture(lectureId);
                if (l == null)
                {
                    return Results.NotFound();
                }
                if (!Store.HasAccess(me.M, l))
                {
                    return Results.StatusCode(403);
                }
                l.Plays++;
                if (me.M.Library.TryGetValue(l.Id, out var row))
                {
                    row.Downloads++;
                    row.LastAccess = DateTime.Now;
                }
                var life = TimeSpan.FromHours(6);
                return Results.Ok(new DownloadLectureAudio { privateUrl = Media.Signed(me, "/media/lectures/" + l.Id + ".wav", life), expirationDate = DateTime.Now.Add(life) });
            });
            anon.MapGet("/api/MyLibrary/GetSampleDownloadLectureAudio", (Me me, long lectureId) => me.S.Lecture(lectureId) is { } l
                ? Results.Ok(new DownloadLectureAudio { privateUrl = me.Base + "/media/samples/" + l.Id + ".wav", expirationDate = DateTime.Now.AddDays(1) })
                : Results.NotFound());

            api.MapGet("/api/Specialty/v1/GetAllSpecialties", (Me me) => Results.Ok(me.S.Specialties.Select((x, i) =>
                new SpecialtyDetail { SpecialtyId = i + 1, SpecialtyGuid = Store.G("specialty", x.Name), SpecialtyName = x.Name })));
            api.MapGet("/api/Search/GetAllSpeakers", (Me me, string BeginWith, int PageNumber, int PageSize) =>
            {
                var all = me.S.Speakers.Select((x, i) => new SpeakerDetail { SpeakerId = i + 1, SpeakerGuid = Store.G("speaker", x.Name), SpeakerFullName = x.Name + ", " + x.Credentials })
                    .Where(x => Begins(x.SpeakerFullName, BeginWith)).OrderBy(x => x.SpeakerFullName).ToList();
                all.ForEach(x => x.TotalCount = all.Count);
                return Results.Ok(Paged(all, PageNumber, PageSize));
            });
            api.MapGet("/api/Search/GetAllInstitutions", (Me me, string BeginWith, int PageNumber, int PageSize) =>
            {
                var all = me.S.Institutions.Select((x, i) => new Institution { ID = i + 1, InstitutionName = x }).Where(x => Begins(x.InstitutionName, BeginWith)).OrderBy(x => x.InstitutionName).ToList();
                all.ForEach(x => x.TotalCount = all.Count);
                return Results.Ok(Paged(all, PageNumber, PageSize));
            });
            api.MapGet("/api/Search/GetAllTopics", (Me me, string BeginWith, int PageNumber, int PageSize) =>
            {
                var all = me.S.Topics.Select((x, i) => new TopicsDetail { TopicId = i + 1, TopicsGuid = Store.G("topic", x.Name), TopicsName = x.Name }).Where(x => Begins(x.TopicsName, BeginWith)).OrderBy(x => x.TopicsName).ToList();
                all.ForEach(x => x.TotalCount = all.Count);
                return Results.Ok(Paged(all, PageNumber, PageSize));
            });
            api.MapGet("/api/Search/GetAllQualifies", (Me me) => Results.Ok(me.S.Qualifiers.Select((x, i) =>
                new QualifiesDetail { QualifiesId = i + 1, QualifiesGuid = Store.G("qualifies", x), QualifiesName = x })));
            api.MapGet("/api/search/v1/GetSearchSpecialities", (Me me) => Results.Ok(me.S.Specialties.Where(x => me.S.Lectures.Any(l => l.Specialty == x.Name))
                .Select(x => new SearchSpecialty { guid = Store.G("specialty", x.Name).ToString(), name = x.Name })));
            api.MapGet("/api/search/v1/GetSearchTopics", (Me me, string specialty) => Results.Ok(me.S.Topics
                .Where(t => me.S.Lectures.Any(l => string.Equals(l.Specialty, specialty, StringComparison.OrdinalIgnoreCase) && l.Topics.Contains(t.Name)))
                .Select(t => new SearchSpecialtyTopic { guid = Store.G("topic", t.Name).ToString(), name = t.Name })));
            api.MapGet("/api/search/v1/GetSearchSubTopics", (Me me, string specialtyid) => SubTopics(me.S.Topics, "topic", specialtyid));
            api.MapGet("/api/search/v1/GetStateRequirements", (Me me) => Results.Ok(me.S.StateRequirements.Select(t =>
                new SearchStateRequirements { guid = Store.G("requirement", t.Name).ToString(), name = t.Name })));
            api.MapGet("/api/search/v1/GetStateRequirementSearchSubTopics", (Me me, string specialtyid) => SubTopics(me.S.StateRequirements, "requirement", specialtyid));
        }

        private static IResult SubTopics(List<TopicSeed> list, string kind, string id)
        {
            var t = list.FirstOrDefault(x => string.Equals(Store.G(kind, x.Name).ToString(), id, StringComparison.OrdinalIgnoreCase) || string.Equals(x.Name, id, StringComparison.OrdinalIgnoreCase));
            return t == null ? Results.NotFound() : Results.Ok(t.Subtopics.Select(n => new SearchSpecialtyTopic { guid = Store.G("subtopic", n).ToString(), name = n }));
        }

        private static bool Begins(string name, string begin) =>
            string.IsNullOrWhiteSpace(begin) || name.Split(' ', ',').Any(w => w.StartsWith(begin.Trim(), StringComparison.OrdinalIgnoreCase)) || name.StartsWith(begin.Trim(), StringComparison.OrdinalIgnoreCase);

        private static List<T> Paged<T>(List<T> all, int page, int size) => all.Skip((int)Math.Min(int.MaxValue, (Math.Max(1L, page) - 1) * (size > 0 ? size : 20L))).Take(size > 0 ? size : 20).ToList();

        /// <summary>One page of lectures as LibraryForSP rows, each carrying the total count.</summary>
        public static List<LibraryForSP> Page(Me me, List<LectureSeed> all, int page, int size) => Paged(all, page, size).Select(l => me.S.Row(me.M, l, me.Base, all.Count)).ToList();

        /// <summary>Library lectures listened to whose post-test is open: not passed, not expired, accessible.</summary>
        public static List<LectureSeed> ReadyForTesting(Store s, MemberRec m) => m.Library.Values.Where(r => r.Status == 2).Select(r => s.Lecture(r.Lecture))
            .Where(l => s.Tests.Any(t => t.Lecture == l.Id && t.Type == 2) && !TestingApi.Passed(s, m, l.Id) && !Store.Expired(m, l) && Store.HasAccess(m, l)).ToList();

        /// <summary>Lectures by popularity (library holders plus plays), of one specialty when given; library = the member's own only.</summary>
        public static List<LectureSeed> MostPopular(Store s, MemberRec m, string specialty, bool library) => s.Lectures
            .Where(l => (!library || m.Library.ContainsKey(l.Id)) && (string.IsNullOrWhiteSpace(specialty) || string.Equals(l.Specialty, specialty, StringComparison.OrdinalIgnoreCase)))
            .OrderByDescending(s.Popularity).ThenByDescending(l => l.Pub).ToList();

        private static IResult Rate(Me me, LectureRatingRequest rq)
        {
            var l = me.S.Lecture(rq?.lectureID ?? 0);
            if (l == null || rq.ratingValue < 1 || rq.ratingValue > 5)
            {
                return Results.Json(false, statusCode: 400);
            }
            l.Ratings[me.M.Id] = rq.ratingValue;
            if (me.M.Library.TryGetValue(l.Id, out var row))
            {
                row.Rating = rq.ratingValue;
            }
            return Results.Json(true);
        }

        /// <summary>The member's library row in the SDK's Library shape.</summary>
        public static Library Library(MemberRec m, LibRow r) => new Library
        {
            CustomerId = m.Id, LectureId = r.Lecture, Status = r.Status, Bookmark = r.Bookmark, DateAdded = r.Added, IsArchived = r.Archived,
            CanDelete = true, DateListened = r.Listened, DateInProgress = r.InProgress, DateComplete = r.Complete, CreatedDate = r.Added, UpdatedDate = r.LastAccess,
        };

        private static Lecture Snake(Store s, MemberRec m, LectureSeed l, int total)
        {
            m.Library.TryGetValue(l.Id, out var r);
            var sp = s.Specialty(l.Specialty);
            return new Lecture
            {
                accessStatus = Store.HasAccess(m, l) ? 0 : 1, totalCount = total, lectureId = l.Id, customerId = m.Id, lectureName = l.Name,
                added_date = r?.Added ?? default, isArchived = r?.Archived ?? false, bookmark = r?.Bookmark ?? 0, customer_rating = r?.Rating ?? 0,
                lectureCredits = (double)l.Credits, lectureCreditsCrna = (l.CreditsCrna ?? l.Credits).ToString("0.##", Store.Inv), expiration_date = l.Expires,
                is_board_review = l.BoardReview, lectureIsPartOfBoardReview = l.BoardReview, IsFreeContent = l.Free, isCrna = m.IsCrna, lectureLength = l.Length,
                objectives = l.Objectives, lectureSummary = l.Summary, product_id = "lecture_" + l.Id, pubdate = l.Pub, PurchaseState = Store.PurchaseState(m, l.Id),
                purchased = Store.PurchaseState(m, l.Id) == 2, rating = Store.Rating(l) ?? 0, status = r?.Status ?? 0, specialtyName = l.Specialty,
                specialty_acronym = sp?.Acronym, specialty_color = sp?.Color, specialty_guid = Store.G("specialty", l.Specialty).ToString(),
                speakers = string.Join("; ", l.Speakers.Select(i => s.Speakers[i - 1].Name)), speaker_guids = string.Join(",", l.Speakers.Select(i => Store.G("speaker", s.Speakers[i - 1].Name))),
                topic_guids = string.Join(",", l.Topics.Select(t => Store.G("topic", t))), qualifies_guids = string.Join(",", l.Qualifies.Select(i => Store.G("qualifies", s.Qualifiers[i - 1]))),
                institution_guids = string.Join(",", l.Institutions), IsNew = l.Pub >= DateTime.Today.AddDays(-60),
            };
        }
    }

    /// <summary>Runs a SearchRequest over the catalogue or a member's library: filters, relevance and sort.</summary>
    internal static class Query
    {
        private static readonly SearchFields[] TermFields = { SearchFields.Keyword, SearchFields.SearchAll, SearchFields.SusbtopicsInsearch, SearchFields.Name };

        /// <summary>
        /// The lectures the request selects, sorted, not paged. Filters of one kind are any-of, kinds are all-of;
        /// "A&amp;B" in a keyword means A or B. Without ShowZeroCredits, expired and zero-credit lectures are left out;
        /// in the library ShowArchive "true"/"1" lists the archived lectures, otherwise they are left out.
        /// </summary>
        public static List<LectureSeed> Run(Store s, MemberRec m, SearchRequest q, bool library)
        {
            var filters = q?.Filters?.Where(f => f != null).ToList() ?? new List<SearchFilter>();
            List<string> Tokens(params SearchFields[] kinds) => filters.Where(f => kinds.Contains(f.FilterType))
                .Select(f => string.IsNullOrWhiteSpace(f.Value) ? f.ItemId : f.Value).Where(v => !string.IsNullOrWhiteSpace(v)).Select(v => v.Trim()).ToList();
            bool On(params SearchFields[] kinds) => Tokens(kinds).Any(v => v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase));

            var terms = Tokens(TermFields).SelectMany(v => v.Split('&')).Select(v => v.Trim()).Where(v => v.Length > 0).ToList();
            var topics = Tokens(SearchFields.Topic, SearchFields.Topics);
            var specialties = Tokens(SearchFields.Specialty, SearchFields.MicroSpecialty);
            var speakers = Tokens(SearchFields.Speaker, SearchFields.Speakers, SearchFields.kSearchFieldsSpeaker, SearchFields.Authors);
            var institutions = Tokens(SearchFields.Institution, SearchFields.InstitutionId, SearchFields.kSearchFieldsInstitution, SearchFields.Institutions);
            var qualifies = Tokens(SearchFields.Qualifies, SearchFields.QualifiesFor, SearchFields.Qualifier, SearchFields.kSearchFieldsQualifies);
            var statuses = Tokens(SearchFields.Status, SearchFields.ListenStatus).Select(v => int.TryParse(v, out var n) ? n : -1).ToList();
            var archived = On(SearchFields.ShowArchive);
            var withZero = On(SearchFields.ShowZeroCredits, SearchFields.IncludeZeroCredits);
            var freeOnly = On(SearchFields.ContentType, SearchFields.FreeCources, SearchFields.IsFreeContent);
            var boardOnly = On(SearchFields.IsPartOfBoardReview);
            var from = q?.PublicationStartDate;
            foreach (var v in Tokens(SearchFields.PublicationDate, SearchFields.PubType, SearchFields.PublicationDateRange, SearchFields.kSearchFieldsPublication))
            {
                from = v switch
                {
                    "days30" => DateTime.Today.AddDays(-30),
                    "days60" => DateTime.Today.AddDays(-60),
                    "days365" => DateTime.Today.AddDays(-365),
                    _ => DateTime.TryParse(v, Store.Inv, DateTimeStyles.None, out var d) || DateTime.TryParse(v, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ? d : from,
                };
            }

            var found = (library ? s.Lectures.Where(l => m.Library.ContainsKey(l.Id)) : s.Lectures).Where(l =>
            {
                var row = library ? m.Library[l.Id] : m.Library.GetValueOrDefault(l.Id);
                return (!library || row.Archived == archived)
                    && (withZero || !Store.Expired(m, l) && Store.CreditsFor(m, l) > 0)
                    && (!freeOnly || l.Free) && (!boardOnly || l.BoardReview)
                    && (from == null || l.Pub >= from.Value.Date) && (q?.PublicationEndDate == null || l.Pub.Date <= q.PublicationEndDate.Value.Date)
                    && (terms.Count == 0 || terms.Any(t => Text(s, l).Contains(t, StringComparison.OrdinalIgnoreCase)))
                    && (topics.Count == 0 || topics.Any(t => l.Topics.Any(n => Is(t, "topic", n, s.Topics.FindIndex(x => x.Name == n) + 1) || n.Contains(t, StringComparison.OrdinalIgnoreCase))
                        || l.Subtopics.Any(n => Is(t, "subtopic", n, 0) || n.Contains(t, StringComparison.OrdinalIgnoreCase))))
                    && (specialties.Count == 0 || specialties.Any(t => Is(t, "specialty", l.Specialty, s.Specialties.FindIndex(x => x.Name == l.Specialty) + 1)))
                    && (speakers.Count == 0 || speakers.Any(t => l.Speakers.Any(i => Is(t, "speaker", s.Speakers[i - 1].Name, i))))
                    && (institutions.Count == 0 || institutions.Any(t => l.Institutions.Any(i => Is(t, "institution", s.Institutions[i - 1], i))))
                    && (qualifies.Count == 0 || qualifies.Any(t => l.Qualifies.Any(i => Is(t, "qualifies", s.Qualifiers[i - 1], i))))
                    && (statuses.Count == 0 || statuses.Contains(row?.Status ?? 0));
            }).ToList();
            return Sort(s, m, found, q, library, terms);
        }

        /// <summary>Sorts by the request's SortField and SortDirection (None: the field's natural direction); with no field (None or the default Keyword) the library lists the last added first, the catalogue by relevance or newest.</summary>
        public static List<LectureSeed> Sort(Store s, MemberRec m, List<LectureSeed> list, SearchRequest q, bool library, List<string> terms)
        {
            var field = q?.SortField ?? SearchFields.None;
            LibRow Row(LectureSeed l) => m.Library.GetValueOrDefault(l.Id);
            (Func<LectureSeed, object> Key, bool Desc) pick = field switch
            {
                SearchFields.Relevance => (l => Relevance(s, l, terms), true),
                SearchFields.OriginalPublicationDate or SearchFields.PublicationDate or SearchFields.PublishDate or SearchFields.DatePublished or SearchFields.Publication => (l => l.Pub, true),
                SearchFields.PublicationDateAsc => (l => l.Pub, false),
                SearchFields.Rating or SearchFields.LectureRating => (l => Store.Rating(l) ?? 0, true),
                SearchFields.Credits => (l => Store.CreditsFor(m, l), true),
                SearchFields.CreditsAsc => (l => Store.CreditsFor(m, l), false),
                SearchFields.LectureName or SearchFields.Name => (l => l.Plain, false),
                SearchFields.LastLectureAccess => (l => Row(l)?.LastAccess ?? DateTime.MinValue, true),
                SearchFields.CreatedDate => (l => Row(l)?.Added ?? DateTime.MinValue, true),
                SearchFields.ExpirationDate => (l => l.Expires, false),
                SearchFields.Status => (l => Row(l)?.Status ?? 0, false),
                _ => library ? (l => Row(l)?.Added ?? DateTime.MinValue, true) : (l => terms?.Count > 0 ? Relevance(s, l, terms) : l.Pub, true),
            };
            var desc = pick.Desc;
            var chosen = field is not (SearchFields.None or SearchFields.Keyword or SearchFields.Relevance);
            if (chosen && q.SortDirection != SortDirectionEnum.None)
            {
                desc = q.SortDirection == SortDirectionEnum.Desc;
            }
            var sorted = desc ? list.OrderByDescending(pick.Key) : list.OrderBy(pick.Key);
            return sorted.ThenByDescending(l => l.Pub).ThenBy(l => l.Id).ToList();
        }

        private static bool Is(string token, string kind, string name, int id) =>
            token == id.ToString(CultureInfo.InvariantCulture) && id > 0 || string.Equals(token, name, StringComparison.OrdinalIgnoreCase)
            || Guid.TryParse(token, out var g) && g == Store.G(kind, name);

        private static string Text(Store s, LectureSeed l) => string.Join(" | ", new[] { l.Plain, l.Summary, l.Objectives, l.Specialty }
            .Concat(l.Topics).Concat(l.Subtopics).Concat(l.Speakers.Select(i => s.Speakers[i - 1].Name)));

        private static double Relevance(Store s, LectureSeed l, List<string> terms) => terms == null ? 0 : terms.Sum(t =>
            (l.Plain.Contains(t, StringComparison.OrdinalIgnoreCase) ? 3 : 0) + (l.Topics.Concat(l.Subtopics).Any(x => x.Contains(t, StringComparison.OrdinalIgnoreCase)) ? 2 : 0)
            + (Text(s, l).Contains(t, StringComparison.OrdinalIgnoreCase) ? 1 : 0));
    }
}
