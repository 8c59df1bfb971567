// Stand-in for the app's server (the backend behind IMobileApi, not reachable from here): playlist routes.
// The member's own playlists (create, rename, archive, delete, add/remove lectures, last played), the system groups
// ("By BelneLio" sub-groups and collections, cobrand tabs), and auto-updating playlists that rerun their saved query.
using ApiSDK.MyLibrary;
using ApiSDK.Playlists.Models;
using ApiSDK.Playlists.Requests;
using ApiSDK.Playlists.Responses;

namespace MobileApi
{
    /// <summary>Playlist routes of IMobileApi.</summary>
    internal static class PlaylistApi
    {
        /// <summary>Body of CreatePlaylist (its SDK class has only a constructor whose names differ from the members).</summary>
        public sealed record CreateBody(PlaylistName Playlist, List<int> Lectures, bool IsCatalog);

        private static readonly Dictionary<string, PlaylistGroupType> GroupTypes = new()
        {
            ["my"] = PlaylistGroupType.myPlaylistGroup, ["subscriptions"] = PlaylistGroupType.byBelneLioGroup, ["boardReviews"] = PlaylistGroupType.byBelneLioGroup,
            ["collection"] = PlaylistGroupType.byBelneLioGroup, ["auto"] = PlaylistGroupType.byBelneLioGroup, ["renroria"] = PlaylistGroupType.renroriaPlaylistGroup,
            ["melririx"] = PlaylistGroupType.melririxPlaylistGroup, ["continuum"] = PlaylistGroupType.continnumPlaylistGroup,
        };

        /// <summary>Maps the routes. Errors of the PlaylistResult routes are non-2xx with a {success:false,message} body.</summary>
        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/api/Playlists/GetAllPlaylistTabs", (Me me) =>
            {
                var tabs = new List<PlaylistGroupType> { PlaylistGroupType.myPlaylistGroup, PlaylistGroupType.byBelneLioGroup, PlaylistGroupType.archivedGroup };
                tabs.AddRange(me.M.Cobrands.Where(c => me.S.Playlists.Any(p => p.Owner == 0 && p.Group == c)).Select(c => GroupTypes[c]));
                return Results.Ok(tabs.Select(t => new { playlistType = (int)t }));
            });
            api.MapGet("/api/Playlists/GetsPlaylistsByType", (Me me, string playlistGroupType, string specaility = null) =>
            {
                if (!Enum.TryParse<PlaylistGroupType>(playlistGroupType, true, out var type) || !Enum.IsDefined(type))
                {
                    return Results.BadRequest(new PlaylistResult { Success = false, Message = "Unknown playlist group type." });
                }
                return Results.Ok(Group(me, type, specaility));
            });
            api.MapGet("/api/Playlists/GetAllPlaylist", (Me me) =>
            {
                var g = Group(me, PlaylistGroupType.myPlaylistGroup, null);
                var all = Enum.GetValues<PlaylistGroupType>().Distinct().Where(t => t != PlaylistGroupType.myPlaylistGroup).Select(t => Group(me, t, null)).ToList();
                g.archivedGroup = all.SelectMany(x => x.archivedGroup).ToList();
                g.renroriaPlayListGroup = all.SelectMany(x => x.renroriaPlayListGroup).ToList();
                g.melririxPlayListGroup = all.SelectMany(x => x.melririxPlayListGroup).ToList();
                g.continuumPlayListGroup = all.SelectMany(x => x.continuumPlayListGroup).ToList();
                g.byBelneLio = Group(me, PlaylistGroupType.byBelneLioGroup, null).byBelneLio;
                g.allPlayLists = Visible(me).Select(p => Dto(me, p)).ToList();
                return Results.Ok(g);
            });
            api.MapGet("/api/Playlists/GetPlaylistsSortedByLastPlayed", (Me me, string playlistGroupName) =>
            {
                Func<PlaylistRec, bool> inGroup = (playlistGroupName ?? "").ToLowerInvariant() switch
                {
                    "user playlist group" => p => p.Group == "my" && p.Owner == me.M.Id,
                    "subscriptions" => p => p.Group == "subscriptions",
                    "board reviews" => p => p.Group == "boardReviews",
                    "auto-updated playlists" or "autoupdate playlist" => p => p.Group == "auto",
                    "collections" => p => p.Group == "collection",
                    "renroria" => p => p.Group == "renroria",
                    "melririx" => p => p.Group == "melririx",
                    "continuum" => p => p.Group == "continuum",
                    _ => null,
                };
                if (inGroup == null)
                {
                    return Results.BadRequest("Unknown playlist group name.");
                }
                return Results.Ok(Visible(me).Where(inGroup).Select(p => (p, played: me.M.LastPlayed.TryGetValue(p.Id, out var x) ? x.Date : DateTime.MinValue))
                    .OrderByDescending(x => x.played).Select(x => new PlaylistSortByLastPlayed
                    {
                        PlaylistId = x.p.Id, CustomerId = me.M.Id, LastPlayedDate = x.played, PlaylistGroupName = GroupName(x.p), PlaylistGroupType = GroupTypes[x.p.Group].ToString(),
                    }));
            });
            api.MapPost("/api/Playlists/v2/CreatePlaylist", (Me me, CreateBody rq) =>
            {
                var name = rq?.Playlist?.name?.Trim();
                var ids = rq?.Lectures ?? new List<int>();
                if (string.IsNullOrEmpty(name) || Own(me).Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    return Error(400, string.IsNullOrEmpty(name) ? "Please enter a playlist name." : "A playlist named \"" + name + "\" already exists.");
                }
                if (ids.Any(id => me.S.Lecture(id) == null) || !rq.IsCatalog && ids.Any(id => !me.M.Library.ContainsKey(id)))
                {
                    return Error(400, "Only lectures of your library can be added.");
                }
                ids.ForEach(id => Store.Row(me.M, id, true));
                me.S.Playlists.Add(new PlaylistRec { Id = me.S.NextId(), Owner = me.M.Id, Name = name, Group = "my", Lectures = ids.Distinct().ToList(), Created = DateTime.Now, Updated = DateTime.Now });
                return Results.Ok(new PlaylistResult { Success = true, Message = "Playlist \"" + name + "\" created." });
            });
            api.MapPut("/api/Playlists/EditPlaylist", (Me me, EditPlaylistRequest rq) =>
            {
                var p = Own(me).FirstOrDefault(x => x.Name == rq?.oldName);
                var name = rq?.newName?.Trim();
                if (p == null)
                {
                    return Error(404, "No playlist named \"" + rq?.oldName + "\".");
                }
                if (string.IsNullOrEmpty(name) || Own(me).Any(x => x != p && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    return Error(400, string.IsNullOrEmpty(name) ? "Please enter a playlist name." : "A playlist named \"" + name + "\" already exists.");
                }
                (p.Name, p.Updated) = (name, DateTime.Now);
                return Results.Ok(new PlaylistResult { Success = true, Message = "Playlist renamed." });
            });
            api.MapPut("/api/Playlists/ArchivePlaylist", (Me me, int playlistid) => Change(me, playlistid, p => p.Archived = true, "Playlist archived."));
            api.MapPut("/api/Playlists/UnArchivePlaylist", (Me me, int playlistid) => Change(me, playlistid, p => p.Archived = false, "Playlist restored."));
            api.MapDelete("/api/Playlists/DeletePlaylist", (Me me, int playlistid) => Change(me, playlistid, p => me.S.Playlists.Remove(p), "Playlist deleted."));
            api.MapPut("/api/Playlists/v1/AddLecturesToPlaylist", (Me me, AddLecturesRequest rq) =>
            {
                var p = Own(me).FirstOrDefault(x => x.Id == rq?.playlistId && x.Group == "my");
                var ids = rq?.lectureIds ?? new List<int>();
                if (p == null || ids.Count == 0 || ids.Any(id => me.S.Lecture(id) == null))
                {
                    return Results.Json(p == null ? "No such playlist." : "Unknown lecture.", statusCode: 404);
                }
                var added = ids.Distinct().Where(id => !p.Lectures.Contains(id)).ToList();
                if (added.Count == 0)
                {
                    return Results.Json("The lectures are already in the playlist.", statusCode: 409);
                }
                added.ForEach(id => Store.Row(me.M, id, true));
                p.Lectures.AddRange(added);
                p.Updated = DateTime.Now;
                return Results.Ok(new { playlistId = p.Id, added });
            });
            api.MapPut("/api/Playlists/RemoveLecturesFromPlaylist", (Me me, RemoveLectureFromPlaylistRequest rq) =>
            {
                var p = Own(me).FirstOrDefault(x => x.Id == rq?.PlaylistId && x.Group == "my");
                if (p == null)
                {
                    return Results.Json(false, statusCode: 404);
                }
                p.Lectures.RemoveAll(id => rq.LectureIds?.Contains(id) == true);
                p.Updated = DateTime.Now;
                return Results.Json(true);
            });
            api.MapGet("/api/MyLibrary/GetLecturesByPlaylist", (Me me, int playlistid) => Find(me, playlistid) is { } p
                ? Results.Ok(LecturesOf(me, p).Select(id => me.S.Row(me.M, me.S.Lecture(id), me.Base, 0)).ToList())
                : Results.NotFound());
            api.MapGet("/api/Playlists/GetLectures", (Me me, int playlistid) => Find(me, playlistid) is { } p
                ? Results.Ok(LecturesOf(me, p).Select(id => LibraryApi.Library(me.M, me.M.Library.GetValueOrDefault(id) ?? new LibRow { Lecture = id })))
                : Results.NotFound());
            api.MapGet("/api/Playlists/GetShare", (Me me, int playlistId, int lectureId) => me.S.Lecture(lectureId) == null
                ? Results.NotFound()
                : Results.Text("\"" + me.Base + "/share/" + lectureId + (playlistId > 0 ? "?playlist=" + playlistId : "") + "\""));
            api.MapPut("/api/Playlists/SetLastPlayed", (Me me, PlaylistLastUpdatedRequest rq) =>
            {
                var p = Find(me, rq?.PlaylistId ?? 0);
                if (p == null || me.S.Lecture(rq.LectureId) == null)
                {
                    return Error(404, "No such playlist or lecture.");
                }
                me.M.LastPlayed[p.Id] = (DateTime.Now, rq.LectureId);
                return Results.Ok(new PlaylistResult { Success = true, Message = "Last played saved." });
            });
            api.MapGet("/api/MyLibrary/GetPlaylistSubQuery", (Me me, int playlistId) =>
            {
                var p = Find(me, playlistId);
                if (p?.Query == null)
                {
                    return Results.NotFound();
                }
                var q = System.Text.Json.JsonSerializer.Deserialize<SearchRequest>(System.Text.Json.JsonSerializer.Serialize(p.Query, me.Json), me.Json);
                var terms = q.Filters.Where(f => f.FilterType is SearchFields.Keyword or SearchFields.SearchAll or SearchFields.SusbtopicsInsearch or SearchFields.Topic)
                    .SelectMany(f => (f.Value ?? "").Split('&')).Select(t => t.Trim()).Where(t => t.Length > 0).Distinct().ToList();
                q.Filters = new System.Collections.ObjectModel.ObservableCollection<SearchFilter>(q.Filters.Where(f => f.FilterType is not (SearchFields.Keyword or SearchFields.SearchAll or SearchFields.SusbtopicsInsearch or SearchFields.Topic)))
                {
                    new SearchFilter { FilterType = SearchFields.Topic, Value = string.Join("&", terms) },
                };
                return Results.Ok(q);
            });
            api.MapPost("/api/Playlists/v3/AddDiscoverabilityPlaylist", (Me me, DiscoverabilityRequest rq) =>
            {
                var name = rq?.playlistName?.Trim();
                if (string.IsNullOrEmpty(name))
                {
                    return Error(400, "Please enter a playlist name.");
                }
                if (me.S.Playlists.Any(p => p.Owner == me.M.Id && p.Group == "auto" && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    return Error(409, "An auto-updating playlist named \"" + name + "\" already exists.");
                }
                var query = rq.SearchRequest ?? new SearchRequest();
                query.Filters ??= new System.Collections.ObjectModel.ObservableCollection<SearchFilter>();
                me.S.Playlists.Add(new PlaylistRec
                {
                    Id = me.S.NextId(), Owner = me.M.Id, Name = name, Group = "auto", Query = query, Created = DateTime.Now, Updated = DateTime.Now,
                    Lectures = (rq.lectureIds ?? Array.Empty<int>()).Where(id => me.S.Lecture(id) != null).Distinct().ToList(),
                });
                return Results.Text("Added playlist \"" + name + "\".");
            });
            api.MapGet("/api/Playlists/v1/GetDiscoverabilityPlaylists", (Me me) =>
                Results.Ok(me.S.Playlists.Where(p => p.Owner == me.M.Id && p.Group == "auto").Select(p => new AutoUpdatePlaylistResponse(p.Id, p.Name))));
            api.MapDelete("/api/Playlists/v1/RemoveDiscoverablityPlaylist", (Me me, string PlaylistName) =>
                me.S.Playlists.RemoveAll(p => p.Owner == me.M.Id && p.Group == "auto" && string.Equals(p.Name, PlaylistName?.Trim(), StringComparison.OrdinalIgnoreCase)) > 0
                    ? Results.Ok()
                    : Results.NotFound());
        }

        private static IResult Error(int status, string message) => Results.Json(new PlaylistResult { Success = false, Message = message }, statusCode: status);

        private static IEnumerable<PlaylistRec> Own(Me me) => me.S.Playlists.Where(p => p.Owner == me.M.Id && p.Group == "my");

        private static IResult Change(Me me, int id, Action<PlaylistRec> change, string message)
        {
            var p = Own(me).FirstOrDefault(x => x.Id == id);
            if (p == null)
            {
                return Error(404, "No such playlist.");
            }
            change(p);
            p.Updated = DateTime.Now;
            return Results.Ok(new PlaylistResult { Success = true, Message = message });
        }

        /// <summary>The two playlists whose lectures come from a search: Most Popular and Ready For Testing.</summary>
        private static IEnumerable<PlaylistRec> Virtual(Me me) => new[]
        {
            new PlaylistRec { Id = Store.MostPopularId, Name = "Most Popular", Group = "auto", Created = DateTime.Today, Updated = DateTime.Today,
                Lectures = LibraryApi.MostPopular(me.S, me.M, me.M.Specialty, true).Take(100).Select(l => l.Id).ToList() },
            new PlaylistRec { Id = Store.ReadyForTestingId, Name = "Ready For Testing", Group = "auto", Created = DateTime.Today, Updated = DateTime.Today,
                Lectures = LibraryApi.ReadyForTesting(me.S, me.M).OrderByDescending(l => l.Pub).Select(l => l.Id).ToList() },
        };

        private static IEnumerable<PlaylistRec> Visible(Me me) => me.S.Playlists.Where(p => p.Owner == me.M.Id || p.Owner == 0 && (!GroupTypes.TryGetValue(p.Group, out var t)
            || t == PlaylistGroupType.byBelneLioGroup || me.M.Cobrands.Contains(p.Group))).Concat(Virtual(me));

        private static PlaylistRec Find(Me me, int id) => Visible(me).FirstOrDefault(p => p.Id == id);

        private static List<int> LecturesOf(Me me, PlaylistRec p) =>
            p.Group == "auto" && p.Query?.Filters?.Count > 0 ? Query.Run(me.S, me.M, p.Query, false).Select(l => l.Id).ToList() : p.Lectures.Where(id => me.S.Lecture(id) != null).ToList();

        private static string GroupName(PlaylistRec p) => p.Group switch
        {
            "my" => "User Playlist Group", "subscriptions" => "Subscriptions", "boardReviews" => "Board Reviews", "auto" => "AutoUpdate",
            "renroria" => "RENRORIA", "melririx" => "MELRIRIX", "continuum" => "CONTINUUM", _ => p.Collection,
        };

        private static PlayList Dto(Me me, PlaylistRec p)
        {
            var lectures = LecturesOf(me, p).Select(id => me.S.Lecture(id)).ToList();
            int Count(int status) => lectures.Count(l => (me.M.Library.GetValueOrDefault(l.Id)?.Status ?? 0) == status);
            var seconds = lectures.Sum(l => l.Length);
            var played = me.M.LastPlayed.TryGetValue(p.Id, out var lp) ? lp.Lecture : (int?)null;
            return new PlayList
            {
                playListID = p.Id, playListName = p.Name, playListFormattedName = p.Name, playListGroupName = GroupName(p), createdBy = p.Owner == 0 ? Store.SystemCreator : p.Owner,
                playlistCount = lectures.Count, lectureCount = lectures.Count, playlistDurationSeconds = seconds, playlistDuration = TimeSpan.FromSeconds(seconds),
                playListType = p.Group, playListGroupType = GroupTypes[p.Group].ToString(), lastUpdatedDate = p.Updated, createdDate = p.Created, isArchived = p.Archived,
                notStartedCount = Count(0), inProgressCount = Count(1), listenedCount = Count(2), completedCount = Count(3), lastPlayed = played, autoplay = me.M.Autoplay,
                CustomerId = me.M.Id,
            };
        }

        private static PlaylistGroup Group(Me me, PlaylistGroupType type, string specialty)
        {
            var g = new PlaylistGroup();
            var visible = Visible(me).ToList();
            List<CobrandPlaylistGroup> Cobrand(string group) => visible.Where(p => p.Group == group).GroupBy(p => p.Collection ?? GroupName(p))
                .Select(x => new CobrandPlaylistGroup { playListGroupType = GroupTypes[group].ToString(), playListGroupName = x.Key, createdDate = x.Min(p => p.Created), playLists = x.Select(p => Dto(me, p)).ToList() })
                .ToList();
            switch (type)
            {
                case PlaylistGroupType.myPlaylistGroup:
                    g.myPlayListGroup = visible.Where(p => p.Group == "my" && !p.Archived).Select(p => Dto(me, p)).ToList();
                    break;
                case PlaylistGroupType.archivedGroup:
                    g.archivedGroup = visible.Where(p => p.Group == "my" && p.Archived).Select(p => Dto(me, p)).ToList();
                    break;
                case PlaylistGroupType.renroriaPlaylistGroup:
                    g.renroriaPlayListGroup = Cobrand("renroria");
                    break;
                case PlaylistGroupType.melririxPlaylistGroup:
                    g.melririxPlayListGroup = Cobrand("melririx");
                    break;
                case PlaylistGroupType.continnumPlaylistGroup:
                    g.continuumPlayListGroup = Cobrand("continuum");
                    break;
                case PlaylistGroupType.byBelneLioGroup:
                    bool Fits(PlaylistRec p) => string.IsNullOrEmpty(specialty) || p.Specialty == null || string.Equals(p.Specialty, specialty, StringComparison.OrdinalIgnoreCase);
                    g.byBelneLio = new PlaylistSubGroup
                    {
                        subscriptionsPlayListGroup = visible.Where(p => p.Group == "subscriptions" && Fits(p)).Select(p => Dto(me, p)).ToList(),
                        boardReviewsPlayListGroup = visible.Where(p => p.Group == "boardReviews" && Fits(p)).Select(p => Dto(me, p)).ToList(),
                        autoUpdatePlayListGroup = visible.Where(p => p.Group == "auto").OrderBy(p => p.Owner).ThenBy(p => p.Created).Select(p => Dto(me, p)).ToList(),
                        collectionsPlayListGroup = visible.Where(p => p.Group == "collection" && Fits(p)).GroupBy(p => p.Collection).Select(x => new MobileCollectionPlaylistGroup
                        {
                            PlayListGroupType = "collection", PlayListGroupName = x.Key, CreatedDate = x.Min(p => p.Created), PlayLists = x.Select(p => Dto(me, p)).ToList(),
                        }).ToList(),
                    };
                    break;
                case PlaylistGroupType.MostPopular:
                case PlaylistGroupType.ReadyForTesting:
                    g.allPlayLists = Virtual(me).Where(p => p.Id == (type == PlaylistGroupType.MostPopular ? Store.MostPopularId : Store.ReadyForTestingId)).Select(p => Dto(me, p)).ToList();
                    break;
            }
            return g;
        }
    }
}
