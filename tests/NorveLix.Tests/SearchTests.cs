/*
 * Drives the app through a headless phone to check search and discovery flows. Each test signs in
 * through the shared fixture, and OpenSearch opens the Search tab. The test then taps or types by
 * element name and asserts on the printed screen text, with Names pulling card titles out of that
 * text. Each wait's result is asserted with the current screen dump as the failure message, so a
 * failed step shows what was displayed. Every test ends by requiring that the phone recorded no
 * errors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HeadlessPhone;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Search and discovery from the Search tab against the server stand-in: keyword search with its Library and
    /// Catalog tabs, Most Popular, Recommended for You, Ready for Testing, Topics and State requirements.
    /// </summary>
    [Collection("app")]
    public class SearchTests
    {
        /// <summary>
        /// The xUnit "app" collection injects this fixture, so every class in that collection
        /// shares one instance and its sign-in setup.
        /// </summary>
        readonly AppFixture _app;

        public SearchTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs the member in and shows the Search tab.
        /// </summary>
        Phone OpenSearch(string email = "alice@example.com", string password = "Alice#2024")
        {
            // Sign-in goes through the fixture. The page marker is waited for instead of assuming
            // the tap navigated at once.
            var phone = _app.SignIn(email, password);
            phone.Tap("Search");
            Assert.True(phone.WaitFor("page SearchPage"), phone.Screen());
            return phone;
        }

        /// <summary>
        /// The lecture names the showing list's cards print, top to bottom.
        /// </summary>
        static List<string> Names(Phone phone)
        {
            // Cards print as #NameLbl "text", and the capture stops at the first double quote. The
            // list keeps the order in which cards appear in the screen text.
            return Regex.Matches(phone.Screen(), "#NameLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void AKeywordSearchShowsItsCountAndTheMatchingLecturesOnTheLibraryAndCatalogTabs()
        {
            using var phone = OpenSearch();
            // Typing only fills the field. Submit is what starts the search.
            phone.Type("SearchKeyword", "airway");
            phone.Submit("SearchKeyword");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            // Names are read only once the phone is idle, so the Library tab's list has finished
            // loading.
            phone.WaitIdle();
            var library = Names(phone);
            // The Catalog tab is read the same way after switching, giving a second list for the
            // same keyword.
            phone.Tap("Catalog");
            phone.WaitIdle();
            var catalog = Names(phone);

            // "Results?" accepts both "1 Result" and "12 Results". This is checked on the Catalog
            // tab, which is the one now showing.
            Assert.Matches("\\d+ Results? for: airway", phone.Screen());
            Assert.NotEmpty(library);
            // Every card on both tabs must contain the keyword, compared case-insensitively.
            Assert.All(library.Concat(catalog), n => Assert.Contains("airway", n, System.StringComparison.OrdinalIgnoreCase));
            // The Catalog tab must list at least as many lectures as the Library tab. The failure
            // message lists the catalog names.
            Assert.True(catalog.Count >= library.Count, string.Join(",", catalog));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void AKeywordNeedsTwoLettersAndKeepsItsSymbolsOnTheResultsPage()
        {
            using var phone = OpenSearch();
            // A one-letter keyword is submitted and must not open the results page. The screen is
            // checked at once, without waiting.
            phone.Type("SearchKeyword", "a");
            phone.Submit("SearchKeyword");
            Assert.DoesNotContain("page SearchResultPage", phone.Screen());

            // The second keyword carries '&' and '#', which must reach the results header
            // unchanged.
            phone.Type("SearchKeyword", "rate & rhythm #2");
            phone.Submit("SearchKeyword");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            // The closing quote pins the end of the label, so the header must end exactly at "#2".
            Assert.True(phone.WaitFor("Results for: rate & rhythm #2\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void EmptyingTheKeywordOnTheResultsPageHidesTheKeyboard()
        {
            using var phone = OpenSearch();
            phone.Type("SearchKeyword", "airway");
            phone.Submit("SearchKeyword");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            // Run returns the screen after the command. After typing one letter the field shows
            // "a" and is marked focused.
            Assert.Matches("#SearchKeyword \"a\".*\\(focused\\)", phone.Run("type SearchKeyword a"));

            // Emptying the field must keep the results page.
            string screen = phone.Run("type SearchKeyword \"\"");
            Assert.Contains("page SearchResultPage", screen);
            // The field's line must hold no "(" before its newline, which means the focused marker
            // is gone.
            Assert.Matches("#SearchKeyword \"\"[^\\n(]*\\n", screen);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void MostPopularListsLecturesOnItsLibraryAndCatalogTabs()
        {
            using var phone = OpenSearch();
            // Most Popular has its own Library and Catalog tabs, read the same way as a keyword
            // search.
            phone.Tap("Most Popular");
            Assert.True(phone.WaitFor("page MostPopularPage"), phone.Screen());
            var library = Names(phone);
            phone.Tap("Catalog");
            phone.WaitIdle();
            var catalog = Names(phone);

            Assert.NotEmpty(library);
            Assert.NotEmpty(catalog);
            // Each lecture on the Library tab must also appear on the Catalog tab.
            Assert.All(library, n => Assert.Contains(n, catalog));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void RecommendedListsTheMembersInterestsAndOneOpensItsLectures()
        {
            using var phone = OpenSearch();
            // For the default member, the interest list must include Airway Management.
            phone.Tap("Recommended for You");
            Assert.True(phone.WaitFor("page RecommendedPage"), phone.Screen());
            Assert.Contains("Airway Management", phone.Screen());
            // Tapping an interest opens the results page with lectures for it.
            phone.Tap("Airway Management");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            Assert.NotEmpty(Names(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void RecommendedWithNoInterestsLeadsToMyInterests()
        {
            // This member's Recommended page offers Edit My Interests, which must open the
            // interests page.
            using var phone = OpenSearch("cdcrna@example.com", "Cdcrna#2024");
            phone.Tap("Recommended for You");
            Assert.True(phone.WaitFor("page RecommendedPage"), phone.Screen());
            phone.Tap("Edit My Interests");
            Assert.True(phone.WaitFor("page MyInterestsPage"), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ReadyForTestingListsLectures()
        {
            using var phone = OpenSearch();
            // Ready for Testing only has to show at least one lecture card.
            phone.Tap("Ready for Testing");
            Assert.True(phone.WaitFor("page ReadyForTestingPage"), phone.Screen());
            Assert.NotEmpty(Names(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TopicsLeadFromASpecialtyToItsTopicsAndThenTheirLectures()
        {
            using var phone = OpenSearch();
            // Topics leads to a specialty list, then to that specialty's topic list.
            phone.Tap("Topics");
            Assert.True(phone.WaitFor("page SearchPageTopics"), phone.Screen());
            phone.Tap("Anesthesiology");
            Assert.True(phone.WaitFor("page SearchSpecialtyTopicsPage"), phone.Screen());
            // Pain Management is checked to confirm the topic list shows more than the one topic
            // tapped next.
            Assert.Contains("\"Pain Management\"", phone.Screen());
            phone.Tap("Airway Management");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());

            // The results header repeats the topic name as a label, and exactly one lecture is
            // listed.
            Assert.Contains("Label \"Airway Management\"", phone.Screen());
            Assert.Equal(new[] { "Managing the Difficult Airway" }, Names(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void StateRequirementsLeadFromAStateToItsRequirementsAndThenTheirLectures()
        {
            using var phone = OpenSearch();
            // State Requirements sits on the Topics page and opens a list of requirement names.
            phone.Tap("Topics");
            Assert.True(phone.WaitFor("page SearchPageTopics"), phone.Screen());
            phone.Tap("State Requirements");
            Assert.True(phone.WaitFor("page SearchStateRequirementsPage"), phone.Screen());
            Assert.Contains("\"Implicit Bias Training\"", phone.Screen());
            phone.Tap("Opioid Education");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());

            // The header shows the requirement's name, and the list must include the given
            // lecture.
            Assert.Contains("Label \"Opioid Education\"", phone.Screen());
            Assert.Contains("Opioid-Sparing Anesthesia", Names(phone));

            // A name holding '&' reaches the results page whole.
            phone.Back();
            // Back returns to the requirement list, so a second requirement can be opened from the
            // same state.
            Assert.True(phone.WaitFor("page SearchStateRequirementsPage"), phone.Screen());
            phone.Tap("Pain & Opioid Safety");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            Assert.Contains("Label \"Pain & Opioid Safety\"", phone.Screen());
            Assert.Contains("Opioid-Sparing Anesthesia", Names(phone));
            Assert.Empty(phone.Errors);
        }
    }
}
