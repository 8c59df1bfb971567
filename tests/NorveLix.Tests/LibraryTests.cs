/*
 * Checks the library tabs, the sort sheet, the filter pages, archiving and unarchiving, opening a
 * lecture and creating and sorting playlists, all as one signed-in member on the headless phone.
 * Every test starts from OpenLibrary, which also closes a first-run quick guide, and reads results
 * through Names, which pulls each card's name label in printed order. Tests compare lists captured
 * before and after an action, so they depend on the order the screen prints cards in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HeadlessPhone;
using NorveLix.Fonts;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The library lists, lecture actions, sort and filter, from the phone against the server stand-in.
    /// </summary>
    [Collection("app")]
    public class LibraryTests
    {
        readonly AppFixture _app;

        public LibraryTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs alice in and waits for the Library tab's list (closing the quick guide of a first run).
        /// </summary>
        Phone OpenLibrary()
        {
            var phone = _app.SignIn("alice@example.com", "Alice#2024");
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            // A first run shows the quick guide over the library, so it is closed and the list is
            // awaited again.
            if (phone.Screen().Contains("page QuickGuidePage"))
            {
                phone.Tap("BtnClose");
                Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            }
            return phone;
        }

        /// <summary>
        /// The lecture names the cards of the showing list print, top to bottom.
        /// </summary>
        static List<string> Names(Phone phone)
        {
            // Cards print their names as "#NameLbl" labels, so the matches come in list order.
            return Regex.Matches(phone.Screen(), "#NameLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        static List<string> OpenTab(Phone phone, string tab)
        {
            phone.Tap(tab);
            // Waiting for idle lets the tab's list finish loading before its names are read.
            phone.WaitIdle();
            return Names(phone);
        }

        [Fact]
        public void EachLibraryTabListsWhatItsNameSays()
        {
            using var phone = OpenLibrary();
            var all = Names(phone);
            var lastPlayed = OpenTab(phone, "Last Played");
            var added = OpenTab(phone, "Added");
            var archived = OpenTab(phone, "Archived");

            // The archived lecture must show only in the Archived tab and not among all lectures.
            Assert.Contains("Heart Failure Update 2025", archived);
            Assert.DoesNotContain("Heart Failure Update 2025", all);
            // Last Played holds the same lectures as All; only their order may differ.
            Assert.Equal(all.OrderBy(n => n), lastPlayed.OrderBy(n => n));
            Assert.NotEqual(all, added);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheSortSheetOffersEveryOrderMarksTheChosenOneAndCancelChangesNothing()
        {
            using var phone = OpenLibrary();
            phone.Tap("SortButton");
            string sheet = phone.Screen();
            foreach (var option in new[] { "Publication Date (New to Old)", "Publication Date (Old to New)", "Highest Rated", "Credits (High to Low)", "Credits (Low to High)", "Name (A-Z)", "Name (Z-A)" })
            {
                Assert.Contains("\"" + option + "\"", sheet);
            }
            phone.Tap("Name (Z-A)");
            phone.WaitIdle();
            var sorted = Names(phone);
            // Ordinal comparison matches a plain character-code Z-A sort of the printed names.
            Assert.Equal(sorted.OrderByDescending(n => n, System.StringComparer.Ordinal), sorted);
            Assert.Contains("Sort by: Course Name (Z-A)", phone.Screen());

            phone.Tap("SortButton");
            // On reopening, the chosen option is followed by an extra label, the mark that mean it
            // is selected.
            Assert.Matches("\"Name \\(Z-A\\)\"\\s+Label \"\\S+\"", phone.Screen());
            phone.Tap("Cancel");
            phone.WaitIdle();
            // Cancel must keep the Z-A order and close the sheet.
            Assert.Equal(sorted, Names(phone));
            Assert.DoesNotContain("overlay SortByActionSheet", phone.Screen());
        }

        [Fact]
        public void AFilterPickedOnItsDetailPageNarrowsTheListAndClearAllRestoresIt()
        {
            using var phone = OpenLibrary();
            var all = Names(phone);
            phone.Tap("FilterButton");
            Assert.True(phone.WaitFor("page FilterPage"), phone.Screen());
            phone.Row("listView", "Specialty");
            Assert.True(phone.WaitFor("page FilterPageDetail"), phone.Screen());
            phone.Tap("Family Medicine");
            phone.Tap(WKIconCode.ArrowLeft);
            // Going back from the detail page marks the Specialty row as edited before Apply.
            Assert.True(phone.WaitFor("#CellEditedMarkImg"), phone.Screen());
            phone.Tap("Apply");
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            phone.WaitIdle();

            var filtered = Names(phone);
            Assert.NotEmpty(filtered);
            Assert.True(filtered.Count < all.Count, string.Join(",", filtered));
            // No card left after filtering may show the Anesthesiology specialty.
            Assert.DoesNotContain("Anesthesiology", Regex.Matches(phone.Screen(), "#SpecialityLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value));
            Assert.Contains("Filters Successfully Applied", phone.Toasts);

            phone.Tap("FilterButton");
            Assert.True(phone.WaitFor("page FilterPage"), phone.Screen());
            phone.Tap("Clear all Filters");
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            phone.WaitIdle();
            // Clearing all filters must give back exactly the first list, in the same order.
            Assert.Equal(all, Names(phone));
        }

        [Fact]
        public void ArchivingALectureMovesItToTheArchivedTabAndUnarchivingBringsItBack()
        {
            using var phone = OpenLibrary();
            phone.Tap("SortButton");
            phone.Tap("Name (Z-A)");
            phone.WaitIdle();
            // Sorting Z-A first makes the lecture to archive the top card, the row selected as
            // "0".
            string lecture = Names(phone).First();
            phone.Tap("OverflowImageButton");
            phone.Tap("Archive");
            phone.Row("LibraryListView", "0");
            phone.Tap("MultiSelectSubmitButton");
            phone.WaitIdle();
            Assert.DoesNotContain(lecture, Names(phone));

            var archived = OpenTab(phone, "Archived");
            Assert.Contains(lecture, archived);
            phone.Tap("SortButton");
            phone.Tap("Name (Z-A)");
            phone.WaitIdle();
            // Sorted the same way in the Archived tab, the lecture comes first again, so row "0"
            // unarchives it.
            Assert.Equal(lecture, Names(phone).First());
            phone.Tap("OverflowImageButton");
            phone.Tap("Unarchive");
            phone.Row("LibraryListView", "0");
            phone.Tap("MultiSelectSubmitButton");
            phone.WaitIdle();
            Assert.DoesNotContain(lecture, Names(phone));
            Assert.Contains(lecture, OpenTab(phone, "All"));
        }

        [Fact]
        public void TappingACardOpensThePlayerOnThatLecture()
        {
            using var phone = OpenLibrary();
            string lecture = Names(phone).First();
            phone.Tap("MainGrid");
            // A More Information page may open first; when it does it is closed before the player
            // is awaited.
            if (phone.WaitFor("#lblTitle", System.TimeSpan.FromSeconds(3)) && phone.Screen().Contains("page MoreInformationPage"))
            {
                phone.Tap("btnClose");
            }
            Assert.True(phone.WaitFor("AudioPlayerPage"), phone.Screen());
            Assert.Contains(lecture, phone.Screen());
        }

        [Fact]
        public void MoreInformationShowsTheLecturesDescription()
        {
            using var phone = OpenLibrary();
            string lecture = Names(phone).First();
            phone.Tap("OverflowImageButton");
            phone.Tap("More Information");
            Assert.True(phone.WaitFor("page MoreInformationPage"), phone.Screen());
            Assert.Contains(lecture, phone.Screen());
            Assert.Matches("#lblBody \"[^\"]+\"", phone.Screen());
        }

        [Fact]
        public void LecturesAddedToANewPlaylistShowInThePlaylistsTab()
        {
            using var phone = OpenLibrary();
            phone.Tap("OverflowImageButton");
            phone.Tap("Add to Playlist");
            phone.Row("LibraryListView", "0");
            phone.Row("LibraryListView", "1");
            phone.Tap("MultiSelectSubmitButton");
            Assert.True(phone.WaitFor("#AddToPlaylistPopUp"), phone.Screen());
            phone.Tap("NewPlaylistRadio");
            phone.Type("PlaylistNameEntry", "Library Picks");
            phone.Tap("PopUpSaveButton");
            phone.WaitIdle();
            Assert.DoesNotContain("#AddToPlaylistPopUp", phone.Screen());

            phone.Tap("Playlists");
            Assert.True(phone.WaitFor("Library Picks"), phone.Screen());
            // The new playlist holds the two selected lectures, so its count reads 2 Courses.
            Assert.Matches("\"Library Picks\"\\s+Label #createdDate \"[^\"]*\"\\s+Label #CountDuration \"2 Courses", phone.Screen());
        }

        [Fact]
        public void MyPlaylistsSortByNameFromTheSortSheet()
        {
            using var phone = OpenLibrary();
            phone.Tap("Playlists");
            Assert.True(phone.WaitFor("#SortLbl"), phone.Screen());
            foreach (var order in new[] { "Course Name (A-Z)", "Course Name (Z-A)" })
            {
                phone.Tap("SortLbl");
                // The playlist sort sheet also offers Last Played, which shows it is open.
                Assert.Contains("\"Last Played\"", phone.Screen());
                phone.Tap(order);
                phone.WaitIdle();
                var names = Regex.Matches(phone.Screen(), "#playListLabel \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
                // Expected order is the printed names sorted ordinally in the direction of the
                // chosen option.
                var expected = order.EndsWith("(A-Z)") ? names.OrderBy(n => n, System.StringComparer.Ordinal) : names.OrderByDescending(n => n, System.StringComparer.Ordinal);
                // More than one playlist is needed for an order check to mean anything.
                Assert.True(names.Count > 1, phone.Screen());
                Assert.Equal(expected, names);
                Assert.Contains("Sort by: " + order, phone.Screen());
            }
        }
    }
}
