/*
 * Exercises the sort sheet and the filter page on lecture lists by driving a headless phone and
 * parsing its screen text. Helpers carry the flow. OpenLibrary signs in and waits for the list,
 * and OpenFilter opens the filter page. Pick opens one filter row's detail page, taps choices and
 * comes back, and Apply taps a closing button and waits for the list to settle. Shown and Names
 * pull labelled values out of the screen dump. Assertions compare parsed names, dates and credits
 * with expected orderings or sets, count edited-row markers and read toasts; the lock test also
 * restarts the phone to check what a new launch keeps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using HeadlessPhone;
using NorveLix.Fonts;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Sorting and filtering lecture lists (library tabs and a search result's tabs), from the phone against the
    /// server stand-in; filter@example.com's library is used by these tests alone.
    /// </summary>
    [Collection("app")]
    public class SortFilterTests
    {
        /// <summary>
        /// The "app" collection shares this fixture, so filter choices saved by one test can still
        /// be in place for the next.
        /// </summary>
        readonly AppFixture _app;

        public SortFilterTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs the filter member in and waits for the Library tab's list.
        /// </summary>
        Phone OpenLibrary()
        {
            // The test waits for the list element, then for idle, so the names read next are the
            // loaded list.
            var phone = _app.SignIn("filter@example.com", "Filter#2024");
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            phone.WaitIdle();
            return phone;
        }

        static List<string> Shown(Phone phone, string name)
        {
            // The element name is inserted into the pattern as given and matches lines like #Name
            // "value". Values keep their order in the screen text.
            return Regex.Matches(phone.Screen(), "#" + name + " \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        static List<string> Names(Phone phone) => Shown(phone, "NameLbl");

        /// <summary>
        /// Opens a detail page of the filter page, taps the given choices and returns with the back arrow.
        /// </summary>
        static void Pick(Phone phone, string row, params string[] choices)
        {
            // Row taps a row of the filter list by its text. The wait for "Detail" confirms the
            // detail page opened before choices are tapped.
            phone.Row("listView", row);
            Assert.True(phone.WaitFor("Detail"), phone.Screen());
            foreach (var choice in choices)
            {
                phone.Tap(choice);
            }
            // The back arrow returns to the filter page, which is waited for so the next Pick
            // starts from there.
            phone.Tap(WKIconCode.ArrowLeft);
            Assert.True(phone.WaitFor("page FilterPage"), phone.Screen());
        }

        /// <summary>
        /// Opens the filter page over the showing list.
        /// </summary>
        static void OpenFilter(Phone phone)
        {
            phone.Tap("FilterButton");
            Assert.True(phone.WaitFor("page FilterPage"), phone.Screen());
        }

        /// <summary>
        /// The button defaults to Apply. Callers also pass the back arrow or Clear all Filters, and
        /// each must return to a #LibraryListView that is then left to settle.
        /// </summary>
        static void Apply(Phone phone, string button = "Apply")
        {
            phone.Tap(button);
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            phone.WaitIdle();
        }

        [Fact]
        public void EverySortOptionOrdersTheListAsItsNameSaysAndIsMarkedNextTime()
        {
            using var phone = OpenLibrary();
            // Each pair holds the option text on the sort sheet and the wording shown after "Sort
            // by: " once it is chosen.
            var options = new (string Option, string Label)[]
            {
                ("Publication Date (Old to New)", "Oldest to Newest"), ("Publication Date (New to Old)", "Newest to Oldest"), ("Highest Rated", "Highest Rated"),
                ("Credits (High to Low)", "Credits (Highest to Lowest)"), ("Credits (Low to High)", "Credits (Lowest to Highest)"),
                ("Name (A-Z)", "Course Name (A-Z)"), ("Name (Z-A)", "Course Name (Z-A)"),
            };
            // On the first pass no option has been chosen yet, so the mark check is skipped.
            string previous = null;
            foreach (var (option, label) in options)
            {
                phone.Tap("SortButton");
                if (previous != null)
                {
                    // A marked option prints as a label followed by a second one-token label.
                    // Exactly one such pair must exist, naming the previous choice.
                    var marked = Regex.Matches(phone.Screen(), "Label \"([^\"]+)\"\\s+Label \"\\S+\"").Select(m => m.Groups[1].Value);
                    Assert.Equal(new[] { previous }, marked);
                }
                phone.Tap(option);
                phone.WaitIdle();
                Assert.Contains("Sort by: " + label, phone.Screen());
                var names = Names(phone);
                // Dates are parsed with the invariant culture, so the order check does not depend
                // on the machine's locale.
                var dates = Shown(phone, "PublicationDateLbl").Select(d => DateTime.Parse(d, CultureInfo.InvariantCulture)).ToList();
                // Only the text before the first backslash of each credit label is parsed as a
                // number.
                var credits = Shown(phone, "CreditScoreLabel").Select(c => double.Parse(c.Split('\\')[0], CultureInfo.InvariantCulture)).ToList();
                // More than three cards are required so an ordering check has something to
                // compare.
                Assert.True(names.Count > 3, phone.Screen());
                switch (option)
                {
                    case "Publication Date (Old to New)": Assert.Equal(dates.OrderBy(d => d), dates); break;
                    case "Publication Date (New to Old)": Assert.Equal(dates.OrderByDescending(d => d), dates); break;
                    // Highest Rated is checked only by its top card, since no rating is printed on
                    // the cards.
                    case "Highest Rated": Assert.Equal("Recognizing Implicit Bias", names[0]); break;
                    case "Credits (High to Low)": Assert.Equal(credits.OrderByDescending(c => c), credits); break;
                    case "Credits (Low to High)": Assert.Equal(credits.OrderBy(c => c), credits); break;
                    // The comparison is ordinal, so "B" sorts before "a" because the uppercase
                    // character code is lower.
                    case "Name (A-Z)": Assert.Equal(names.OrderBy(n => n, StringComparer.Ordinal), names); break;
                    default: Assert.Equal(names.OrderByDescending(n => n, StringComparer.Ordinal), names); break;
                }
                // The option just chosen must show as marked when the sheet opens on the next
                // pass.
                previous = option;
            }
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void EachFilterDetailPageReturnsItsPicksApplyNarrowsTheListBackKeepsItAndClearAllRestoresIt()
        {
            using var phone = OpenLibrary();
            // The unfiltered list is kept so Clear all Filters can be compared against it, order
            // included.
            var all = Names(phone);
            OpenFilter(phone);
            Pick(phone, "Status", "Not Started");
            Pick(phone, "Topic", "Cardiology");
            Pick(phone, "Qualifies For", "MOC Part 2 Credit");
            Pick(phone, "Speaker", "Omar Haddad, MD, FACC");

            // Institution choices run past one screen: the wanted one shows only after scrolling.
            phone.Row("listView", "Institution");
            Assert.True(phone.WaitFor("Filter Clinic 17"), phone.Screen());
            Assert.DoesNotContain("Summit Heart Institute", phone.Screen());
            phone.Scroll("listView");
            Assert.True(phone.WaitFor("Summit Heart Institute"), phone.Screen());
            phone.Tap("Summit Heart Institute");
            phone.Tap(WKIconCode.ArrowLeft);
            Assert.True(phone.WaitFor("page FilterPage"), phone.Screen());

            Pick(phone, "Publication Date Range", "Past 30 Days");
            // Six rows were changed, so six rows carry the edited marker: Status, Topic, Qualifies
            // For, Speaker, Institution and Publication Date Range.
            Assert.Equal(6, Regex.Matches(phone.Screen(), "#CellEditedMarkImg").Count);
            Apply(phone);
            Assert.Equal(new[] { "Heart Failure Update 2025" }, Names(phone));
            // Together the six filters leave one lecture, and applying them raises a success
            // toast.
            Assert.Contains("Filters Successfully Applied", phone.Toasts);

            OpenFilter(phone);
            // Reopening the page must keep all six markers.
            Assert.Equal(6, Regex.Matches(phone.Screen(), "#CellEditedMarkImg").Count);
            // Tapping Cardiology again deselects it, dropping the count to five.
            Pick(phone, "Topic", "Cardiology");
            Assert.Equal(5, Regex.Matches(phone.Screen(), "#CellEditedMarkImg").Count);
            // Leaving by the back arrow must leave the applied list as it was.
            Apply(phone, WKIconCode.ArrowLeft);
            Assert.Equal(new[] { "Heart Failure Update 2025" }, Names(phone));

            OpenFilter(phone);
            Apply(phone, "Clear all Filters");
            Assert.Equal(all, Names(phone));
            Assert.Empty(phone.Errors);
        }
    

        [Fact]
        public void ALockedFilterIsKeptForTheNextVisitAndBlocksChangesUntilCleared()
        {
            // This phone is disposed by hand because it is replaced partway through the test.
            var phone = OpenLibrary();
            OpenFilter(phone);
            Pick(phone, "Topic", "Pain Management");
            // The second switch is Lock Filters. It is turned on together with a topic filter
            // before applying.
            phone.Tap("SwitchView@1");
            Apply(phone);
            var locked = Names(phone);
            // The names are sorted before comparing, since their order on screen is not fixed.
            Assert.Equal(new[] { "Opioid-Sparing Anesthesia", "Ultrasound-Guided Nerve Blocks" }, locked.OrderBy(n => n));
            phone.Dispose();

            // A new launch must show the locked list in the same order, with the topic still
            // marked and the lock still on.
            phone = AppFixture.Settled(Phone.Start());
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            Assert.Equal(locked, Names(phone));
            OpenFilter(phone);
            Assert.Matches("\"Topic\"\\s+Image #CellEditedMarkImg", phone.Screen());
            Assert.Matches("\"Lock Filters\"\\s+SfSwitch #SwitchView \\[x\\]", phone.Screen());
            // While locked, tapping a row does not leave the filter page, and tapping the first
            // switch leaves it off.
            phone.Row("listView", "Speaker");
            Assert.Contains("page FilterPage", phone.Screen());
            phone.Tap("SwitchView@0");
            Assert.Matches("\"Show Expired/Zero Credits\"\\s+SfSwitch #SwitchView \\[ \\]", phone.Screen());
            // Each of the two blocked actions must raise its own toast mentioning the lock.
            Assert.Equal(2, phone.Toasts.Count(t => t.Contains("locked", StringComparison.OrdinalIgnoreCase)));

            // Clearing lifts the lock. Another launch must then show the longer list.
            Apply(phone, "Clear all Filters");
            Assert.True(Names(phone).Count > locked.Count);
            phone.Dispose();
            using var again = AppFixture.Settled(Phone.Start());
            Assert.True(again.WaitFor("#LibraryListView"), again.Screen());
            Assert.True(Names(again).Count > locked.Count);
        }

        [Fact]
        public void TheZeroCreditSwitchAddsExpiredLecturesAndTurnsOffAgain()
        {
            using var phone = OpenLibrary();
            var all = Names(phone);
            // The lecture checked here is missing from the default list and must appear only with
            // the first switch on.
            Assert.DoesNotContain("Head Injury in the ED", all);
            OpenFilter(phone);
            phone.Tap("SwitchView@0");
            Assert.Matches("\"Show Expired/Zero Credits\"\\s+SfSwitch #SwitchView \\[x\\]", phone.Screen());
            Apply(phone);
            Assert.Contains("Head Injury in the ED", Names(phone));

            OpenFilter(phone);
            phone.Tap("SwitchView@0");
            Apply(phone);
            // Turning the switch off again must restore the list exactly as first loaded.
            Assert.Equal(all, Names(phone));
        }
    

        [Fact]
        public void ASearchResultsLibraryAndCatalogTabsSortAndFilterTheirOwnLists()
        {
            using var phone = _app.SignIn("filter@example.com", "Filter#2024");
            phone.Tap("Search");
            Assert.True(phone.WaitFor("page SearchPage"), phone.Screen());
            // The keyword "in" matches lectures on both the Library and Catalog tabs.
            phone.Type("SearchKeyword", "in");
            phone.Submit("SearchKeyword");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            phone.WaitIdle();
            var library = Names(phone);
            phone.Tap("SortButton");
            phone.Tap("Relevance");
            phone.WaitIdle();
            Assert.Contains("Sort by: Relevance", phone.Screen());
            // Relevance may reorder the cards but must keep the same set of names.
            Assert.Equal(library.OrderBy(n => n), Names(phone).OrderBy(n => n));
            phone.Tap("SortButton");
            phone.Tap("Name (Z-A)");
            phone.WaitIdle();
            // Name (Z-A) sorts by ordinal comparison, as on the library list.
            Assert.Equal(library.OrderByDescending(n => n, StringComparer.Ordinal), Names(phone));
            OpenFilter(phone);
            Pick(phone, "Topic", "Pain Management");
            Apply(phone);
            // The topic filter leaves two results, and the header count must update to match.
            Assert.True(phone.WaitFor("\"2 Results for: in\""), phone.Screen());
            // The Z-A sort chosen earlier must still apply after filtering.
            Assert.Equal(new[] { "Ultrasound-Guided Nerve Blocks", "Opioid-Sparing Anesthesia" }, Names(phone));

            phone.Tap("Catalog");
            phone.WaitIdle();
            Assert.Contains("Safe Opioid Prescribing", Names(phone));
            OpenFilter(phone);
            // The Catalog tab's filter page has no Status row. Its second switch is Show Only Free
            // Courses, which starts off.
            Assert.DoesNotContain("\"Status\"", phone.Screen());
            Assert.Matches("\"Show Only Free Courses\"\\s+SfSwitch #SwitchView \\[ \\]", phone.Screen());
            phone.Tap("SwitchView@1");
            Apply(phone);
            Assert.True(phone.WaitFor("\"2 Results for: in\""), phone.Screen());
            Assert.Equal(new[] { "Antibiotic Stewardship in Primary Care", "Recognizing Implicit Bias" }, Names(phone).OrderBy(n => n));
            // Each tab's Apply raises its own success toast, so there must be two in total.
            Assert.Equal(2, phone.Toasts.Count(t => t == "Filters Successfully Applied"));
        }
    

        [Fact]
        public void ApplyWithoutChangesStaysOpenAndADetailSearchNarrowsItsChoices()
        {
            using var phone = OpenLibrary();
            OpenFilter(phone);
            phone.Tap("Apply");
            // Applying with nothing changed shows a toast and keeps the filter page open.
            Assert.Contains("No Changes to Apply", phone.Toasts);
            Assert.Contains("page FilterPage", phone.Screen());

            phone.Row("listView", "Speaker");
            Assert.True(phone.WaitFor("Samuel Brooks"), phone.Screen());
            phone.Type("SearchBar", "Ch");
            phone.Submit("SearchBar");
            // Searching the speaker list must leave exactly one label of the form "name, degree".
            Assert.Equal(new[] { "Laura Chen, MD, FASA" }, Regex.Matches(phone.Screen(), "Label \"([^\"]+, [^\"]+)\"").Select(m => m.Groups[1].Value));
            phone.Type("SearchBar", "Zz");
            phone.Submit("SearchBar");
            // A search matching no one must not raise the generic error toast, and the earlier
            // match must be gone.
            Assert.DoesNotContain("Something went wrong. Please try again.", phone.Toasts);
            Assert.DoesNotContain("Laura Chen", phone.Screen());
            // Emptying the search bar, without submitting, must bring back the full speaker list.
            phone.Type("SearchBar", "");
            Assert.True(phone.WaitFor("Samuel Brooks"), phone.Screen());
        }
    }
}
