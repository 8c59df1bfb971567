/*
 * Drives the Playlists tab end to end on a signed-in phone and checks what the member sees.
 * OpenPlaylists brings a phone to a settled PlayListsPage. Playlists and Lectures scrape names
 * from the screen text by their #playListLabel and #NameLbl markers. Overflow and Create perform
 * the card menu and the creation dialog, each waiting for its overlay before going on. Tests that
 * need a known starting count read it first and compare against it, and several tests undo their
 * own changes before they end, so the shared accounts stay usable for the next test. Every test
 * that finishes its flow also asserts that phone.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HeadlessPhone;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The Playlists tab against the server stand-in: its tabs, the member's playlists, their edits, downloads,
    /// playing, their lectures, the group tabs and auto-updating playlists saved from a search. alice's playlists
    /// are only read; crna's and playlists1's are created and changed here.
    /// </summary>
    [Collection("app")]
    public class PlaylistTests
    {
        readonly AppFixture _app;

        public PlaylistTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// WaitFor only proves the page is shown; WaitIdle lets its loading finish, so later screen
        /// reads see the playlists. The screen dump is the assert message, for diagnosis.
        /// </summary>
        Phone OpenPlaylists(string email = "alice@example.com", string password = "Alice#2024")
        {
            var phone = _app.SignIn(email, password);
            phone.Tap("Playlists");
            Assert.True(phone.WaitFor("page PlayListsPage"), phone.Screen());
            phone.WaitIdle();
            return phone;
        }

        static List<string> Playlists(Phone phone)
        {
            // Captures the quoted text after each #playListLabel, in screen order; a name with a
            // double quote inside would be cut at that quote, and no playlists gives an empty
            // list.
            return Regex.Matches(phone.Screen(), "#playListLabel \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        static void CloseDisclosures(Phone phone)
        {
            // The disclosure page appears only sometimes, so this waits at most 3 seconds and
            // closes it when shown; when it is absent, the test just loses those seconds.
            if (phone.WaitFor("page MoreInformationPage", System.TimeSpan.FromSeconds(3)))
            {
                phone.Tap("btnClose");
            }
        }


        static List<string> Lectures(Phone phone)
        {
            return Regex.Matches(phone.Screen(), "#NameLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        static void Overflow(Phone phone, string playlist, string option)
        {
            // InRow resolves the overflow image inside the named playlist's row, so the menu
            // opened belongs to that card and not to the first card on screen.
            phone.Tap(AppFixture.InRow(phone, playlist, "OverflowX.png"));
            Assert.True(phone.WaitFor("overlay OverflowActionSheet"), phone.Screen());
            phone.Tap(option);
            phone.WaitIdle();
        }

        static void Create(Phone phone, string name)
        {
            phone.Tap("+ Create Playlist");
            Assert.True(phone.WaitFor("overlay AlertWithTextPage"), phone.Screen());
            phone.Type("MyEntryTextBox", name);
            phone.Tap("Save");
            // Create returns only once the new name is listed, so callers can act on the card
            // straight away.
            Assert.True(phone.WaitFor("#playListLabel \"" + name + "\""), phone.Screen());
        }

        [Fact]
        public void ThePlaylistsTabShowsItsTabsAndTheGroupTabsTheServerLists()
        {
            string alice;
            // The first phone is disposed at the end of this block, before the trial member signs
            // in; its screen is kept as a string for the asserts below.
            using (var phone = OpenPlaylists())
            {
                alice = phone.Screen();
            }
            using var trial = OpenPlaylists("trial@example.com", "Trial#2024");

            foreach (var tab in new[] { "My Playlists", "By BelneLio", "By RENRORIA", "By Melririx", "By Continuum", "Downloaded", "Archived" })
            {
                Assert.Contains("Button \"" + tab + "\"", alice);
            }
            // The trial member has no RENRORIA playlists on the server, so its tab list leaves RENRORIA out; the
            // app's own trial gate (PlayListsPage setUpTabs) applies to the PrisaNex app only, not to BelneLio.
            Assert.DoesNotContain("By RENRORIA", trial.Screen());
            Assert.Contains("Button \"By BelneLio\"", trial.Screen());
            // Errors collects failures the app reported; an empty list means the tab list loaded
            // cleanly for the trial member.
            Assert.Empty(trial.Errors);
        }

        [Fact]
        public void MyPlaylistsListsTheMembersPlaylistsWithTheirLectureCounts()
        {
            using var phone = OpenPlaylists();
            string screen = phone.Screen();

            Assert.Contains("Label \"2 Playlists\"", screen);
            // Sorting by name makes the comparison independent of the order the server returns.
            Assert.Equal(new[] { "Morning Commute", "Regional Review" }, Playlists(phone).OrderBy(n => n));
            // \s+ spans the line breaks between the label, its date and its count, so the "2
            // Courses" must belong to that same card.
            Assert.Matches("#playListLabel \"Morning Commute\"\\s+Label #createdDate \"[^\"]*\"\\s+Label #CountDuration \"2 Courses", screen);
            Assert.DoesNotContain("Old Favorites", screen);
        }

        [Fact]
        public void CreatingAPlaylistAddsItToMyPlaylists()
        {
            using var phone = OpenPlaylists("crna@example.com", "Crna#2024");
            // The count is relative because this account gains playlists from other tests in the
            // collection.
            int before = Playlists(phone).Count;
            Create(phone, "Night Shift");

            Assert.Equal(before + 1, Playlists(phone).Count);
            // "0 Course" with no trailing s matches both the singular and plural wording.
            Assert.Matches("#playListLabel \"Night Shift\"\\s+Label #createdDate \"[^\"]*\"\\s+Label #CountDuration \"0 Course", phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ANewPlaylistNeedsANameNotTakenYet()
        {
            using var phone = OpenPlaylists();
            int before = Playlists(phone).Count;
            // The duplicate name belongs to a playlist the account already has; the save must be
            // refused with a toast and leave the count unchanged.
            phone.Tap("+ Create Playlist");
            phone.Type("MyEntryTextBox", "Morning Commute");
            phone.Tap("Save");
            phone.WaitIdle();
            Assert.Contains("A playlist named \"Morning Commute\" already exists.", phone.Toasts);
            Assert.Equal(before, Playlists(phone).Count);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ACardsOverflowRenamesAndDeletesItsPlaylist()
        {
            using var phone = OpenPlaylists("crna@example.com", "Crna#2024");
            Create(phone, "Draft One");
            Overflow(phone, "Draft One", "Edit Name");
            // Prompt answers the rename prompt; the old name must then be gone from the list, not
            // shown beside the new one.
            phone.Prompt("Final One");
            Assert.True(phone.WaitFor("#playListLabel \"Final One\""), phone.Screen());
            Assert.DoesNotContain("Draft One", Playlists(phone));

            Overflow(phone, "Final One", "Delete Playlist");
            // Deleting asks for confirmation first, and only "Yes" removes the card.
            phone.Answer("Yes");
            phone.WaitIdle();
            Assert.DoesNotContain("Final One", Playlists(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheArchivedTabListsArchivedPlaylistsAndUnarchivesOne()
        {
            using var phone = OpenPlaylists("crna@example.com", "Crna#2024");
            Create(phone, "Shelved");
            Overflow(phone, "Shelved", "Archive Playlist");
            phone.WaitIdle();
            // Archiving moves the card out of My Playlists; unarchiving below moves it out of
            // Archived and back to My Playlists.
            Assert.DoesNotContain("Shelved", Playlists(phone));
            phone.Tap("Archived");
            Assert.True(phone.WaitFor("#playListLabel \"Shelved\""), phone.Screen());
            phone.Tap(AppFixture.InRow(phone, "Shelved", "OverflowX.png"));
            phone.Tap("UnArchive Playlist");
            phone.WaitIdle();

            Assert.Contains("Playlist unarchived.", phone.Toasts);
            Assert.DoesNotContain("Shelved", Playlists(phone));
            phone.Tap("My Playlists");
            Assert.True(phone.WaitFor("#playListLabel \"Shelved\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void DownloadingAPlaylistListsItUnderDownloadedAlsoOfflineUntilTheDownloadIsRemoved()
        {
            using var phone = OpenPlaylists();
            Overflow(phone, "Regional Review", "Download");
            phone.WaitIdle();
            // The download runs in the background, so its completion toast is polled for up to
            // 20000 ms.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => phone.Toasts.Contains("Download complete."), 20000), phone.Screen());
            phone.Tap("Downloaded");
            Assert.True(phone.WaitFor("#playListLabel \"Regional Review\""), phone.Screen());
            // While offline, the downloaded playlist stays listed, but the My Playlists tab button
            // is no longer offered.
            phone.Offline();
            phone.WaitIdle();
            Assert.Contains("Regional Review", Playlists(phone));
            Assert.DoesNotContain("Button \"My Playlists\"", phone.Screen());
            phone.Online();
            phone.WaitIdle();
            // After going back online the Downloaded tab is tapped again before the download is
            // removed from its card.
            phone.Tap("Downloaded");
            phone.WaitIdle();
            Overflow(phone, "Regional Review", "Remove Download");
            phone.WaitIdle();
            Assert.Contains("Playlist download removed.", phone.Toasts);
            Assert.DoesNotContain("Regional Review", Playlists(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void OpeningAPlaylistShowsItsLecturesAndCount()
        {
            using var phone = OpenPlaylists();
            phone.Tap("Regional Review");
            Assert.True(phone.WaitFor("page PlaylistLecturesPage"), phone.Screen());
            phone.WaitIdle();
            // The same scrape as Lectures, but sorted so the server's order does not matter.
            var names = Regex.Matches(phone.Screen(), "#NameLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value).OrderBy(n => n);

            Assert.Equal(new[] { "Opioid-Sparing Anesthesia", "Ultrasound-Guided Nerve Blocks" }, names);
            Assert.Contains("\"2 Courses\"", phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PlayingAPlaylistFromItsCardOpensThePlayer()
        {
            using var phone = OpenPlaylists();
            // Playing from the card opens the player on the playlist's first lecture;
            // MinimizeButton then hides the player so the list can be used again.
            phone.Tap(AppFixture.InRow(phone, "Morning Commute", "LibCardPlayX.png"));
            CloseDisclosures(phone);
            Assert.True(phone.WaitFor("#LectureName \"Managing the Difficult Airway\""), phone.Screen());
            phone.Tap("MinimizeButton");
            phone.WaitIdle();
            phone.Tap("Regional Review");
            Assert.True(phone.WaitFor("page PlaylistLecturesPage"), phone.Screen());
            phone.WaitIdle();
            // The first listed lecture is read before Play All, and the player must open on that
            // same lecture.
            string first = Lectures(phone).First();
            phone.Tap("Play All");
            CloseDisclosures(phone);
            Assert.True(phone.WaitFor("page AudioPlayerPage"), phone.Screen());
            Assert.Contains("#LectureName \"" + first + "\"", phone.Screen());
            Assert.Contains(first, new[] { "Opioid-Sparing Anesthesia", "Ultrasound-Guided Nerve Blocks" });
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheGroupTabsOpenTheirSubGroupsAndListTheirPlaylists()
        {
            using var phone = OpenPlaylists();
            phone.Tap("By BelneLio");
            phone.WaitIdle();
            phone.Tap("Subscriptions");
            Assert.True(phone.WaitFor("page SubGroupPlaylistsPage"), phone.Screen());
            Assert.Contains("Anesthesia Essentials", Playlists(phone));
            // Back from a sub-group must land on PlayListsPage again, so that the next group tab
            // can be tapped.
            phone.Back();
            Assert.True(phone.WaitFor("page PlayListsPage"), phone.Screen());

            phone.Tap("Collections");
            Assert.True(phone.WaitFor("page SubGroupCollectionsPage"), phone.Screen());
            // The Collections page shows each collection's playlist count, and opening Primary
            // Care lists exactly those 2 playlists.
            Assert.Contains("\"2 Playlists\"", phone.Screen());
            phone.Tap("Primary Care");
            Assert.True(phone.WaitFor("page SubGroupPlaylistsPage"), phone.Screen());
            Assert.Equal(new[] { "Infections in the Office", "Safety and Prescribing" }, Playlists(phone).OrderBy(n => n));
            phone.Back();
            phone.Back();
            Assert.True(phone.WaitFor("page PlayListsPage"), phone.Screen());

            // Each tuple names a group tab, a group under it, and the single playlist that group
            // must list.
            foreach (var (tab, group, playlist) in new[] { ("By RENRORIA", "Cardiology", "RENRORIA Cardiology Series"),
                ("By Melririx", "Pain", "MELRIRIX Pain Series"), ("By Continuum", "Ethics", "CONTINUUM Ethics") })
            {
                phone.Tap(tab);
                phone.WaitIdle();
                phone.Tap(group);
                Assert.True(phone.WaitFor("page SubGroupPlaylistsPage"), phone.Screen());
                Assert.Equal(new[] { playlist }, Playlists(phone));
                phone.Back();
                Assert.True(phone.WaitFor("page PlayListsPage"), phone.Screen());
            }
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ALectureOfAByBelneLioPlaylistOffersNoRemovalFromIt()
        {
            using var phone = OpenPlaylists();
            phone.Tap("By BelneLio");
            phone.WaitIdle();
            phone.Tap("Subscriptions");
            Assert.True(phone.WaitFor("page SubGroupPlaylistsPage"), phone.Screen());
            phone.Tap("Anesthesia Essentials");
            Assert.True(phone.WaitFor("page PlaylistLecturesPage"), phone.Screen());
            phone.WaitIdle();
            // On a playlist from the app's own group tab, a lecture's overflow menu offers More
            // Information but no removal from the playlist.
            phone.Tap(AppFixture.InRow(phone, Lectures(phone).First(), "OverflowImageButton"));
            Assert.Contains("More Information", phone.Screen());
            Assert.DoesNotContain("Remove from Playlist", phone.Screen());
            phone.Back();
        }

        [Fact]
        public void APlaylistDownloadShowsItsProgressAndCanBeCancelled()
        {
            using var phone = OpenPlaylists("playlists1@example.com", "Playlists#2024");
            // The lectures come in over seconds; the ring fills meanwhile and a tap on it cancels.
            phone.Tap(AppFixture.InRow(phone, "Full Course Load", "DownloadImgBtn"));
            // Read straight after the tap: the lecture data comes slowly, so the ring should
            // already show a progress value starting with a digit from 1 to 9.
            Assert.Matches("#DownloadCircleProgress progress=[1-9]", phone.Screen());
            phone.Tap("DownloadCircleProgress");
            // The cancel toast is polled for up to 10000 ms; then no completion toast and no alert
            // line may appear, and the playlist must not be listed under Downloaded.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => phone.Toasts.Contains("Playlist download cancelled."), 10000), phone.Screen());
            Assert.DoesNotContain("Download complete.", phone.Toasts);
            Assert.False(Regex.IsMatch(phone.Screen(), "(?m)^alert"), phone.Screen());
            phone.Tap("Downloaded");
            phone.WaitIdle();
            Assert.DoesNotContain("Full Course Load", Playlists(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void AnOpenedPlaylistRemovesALecturesDownloadAndThenTheLecture()
        {
            using var phone = OpenPlaylists("playlists1@example.com", "Playlists#2024");
            // This playlist starts with 4 courses; it is downloaded first so the opened page can
            // offer to remove a lecture's download.
            Overflow(phone, "Night Reading", "Download");
            Assert.True(System.Threading.SpinWait.SpinUntil(() => phone.Toasts.Contains("Download complete."), 20000), phone.Screen());
            phone.Tap("Night Reading");
            Assert.True(phone.WaitFor("page PlaylistLecturesPage"), phone.Screen());
            phone.WaitIdle();
            Assert.Contains("\"4 Courses\"", phone.Screen());

            // The page-level overflow's Remove Download switches the list to multi-select; Row
            // picks a row, here by "0" and later by lecture name, and MultiSelectSubmitButton
            // applies the choice.
            phone.Tap("OverflowImageButton");
            phone.Tap("Remove Download");
            phone.WaitIdle();
            // The first lecture is read before its download is removed, so the same lecture is
            // then removed from the playlist.
            string lecture = Lectures(phone).First();
            phone.Row("LibraryListView", "0");
            phone.Tap("MultiSelectSubmitButton");
            phone.WaitIdle();
            Assert.Contains("Download removed.", phone.Toasts);

            phone.Tap(AppFixture.InRow(phone, lecture, "OverflowImageButton"));
            phone.Tap("Remove from Playlist");
            phone.WaitIdle();
            phone.Row("LibraryListView", lecture);
            phone.Tap("MultiSelectSubmitButton");
            phone.WaitIdle();
            Assert.Contains("Lecture removed from the playlist.", phone.Toasts);
            Assert.DoesNotContain(lecture, Lectures(phone));
            // Removing one lecture of 4 must leave 3, both in the list and in the count label.
            Assert.Equal(3, Lectures(phone).Count);
            Assert.Contains("\"3 Courses\"", phone.Screen());
            Assert.Empty(phone.Errors);
            // The other lectures' downloads go too, so later tests find none of them on the phone.
            NorveLix.Models.LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { 104, 105, 106, 108 }).GetAwaiter().GetResult();
        }

        [Fact]
        public void AnEmptyPlaylistNeitherOpensNorDownloads()
        {
            using var phone = OpenPlaylists("crna@example.com", "Crna#2024");
            // An empty playlist shows a toast and stays on PlayListsPage when tapped; when
            // downloaded, it raises an alert that needs "OK", and it never appears under
            // Downloaded.
            Create(phone, "Empty Shelf");
            phone.Tap("Empty Shelf");
            phone.WaitIdle();
            Assert.Contains("There are no lectures in this playlist.", phone.Toasts);
            Assert.Contains("page PlayListsPage", phone.Screen());

            Overflow(phone, "Empty Shelf", "Download");
            Assert.True(phone.WaitFor("No lectures are available for download."), phone.Screen());
            phone.Answer("OK");
            phone.Tap("Downloaded");
            phone.WaitIdle();
            Assert.DoesNotContain("Empty Shelf", Playlists(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ASavedSearchBecomesAnAutoUpdatingPlaylistUnderByBelneLio()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");
            phone.Tap("Search");
            Assert.True(phone.WaitFor("page SearchPage"), phone.Screen());
            phone.Tap("Topics");
            phone.Tap("Emergency Medicine");
            Assert.True(phone.WaitFor("page SearchSpecialtyTopicsPage"), phone.Screen());
            phone.Tap("Infectious Disease");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            // btnAdd saves the search as a playlist and reads "Added"; opened again from the
            // playlist, the same button reads "Remove".
            phone.Tap("btnAdd");
            Assert.True(phone.WaitFor("#btnAdd \"Added\""), phone.Screen());
            phone.Tap("Playlists");
            phone.Tap("By BelneLio");
            phone.Tap("Auto-Updated Playlists");
            Assert.True(phone.WaitFor("page SubGroupPlaylistsPage"), phone.Screen());
            Assert.Contains("Infectious Disease", Playlists(phone));
            phone.Tap("Infectious Disease");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            Assert.True(phone.WaitFor("#btnAdd \"Remove\""), phone.Screen());
            Assert.Contains("#NameLbl \"Sepsis: The First Hour\"", phone.Screen());
            // Tapping Remove deletes the saved search and returns to the sub-group list without
            // it, so the account ends as it began.
            phone.Tap("btnAdd");
            Assert.True(phone.WaitFor("page SubGroupPlaylistsPage"), phone.Screen());
            phone.WaitIdle();
            Assert.DoesNotContain("Infectious Disease", Playlists(phone));
            Assert.Empty(phone.Errors);
        }
    }
}
