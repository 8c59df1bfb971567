/*
 * Exercises the per-lecture actions reachable from the library's lists on a signed-in phone:
 * rating, adding to and removing from playlists, sharing, the overflow sheet's options per list,
 * adding a catalog lecture to the library and buying one. Helpers open the library, a playlist or
 * the catalog tab of search results and read names and sheet rows from the printed screen. Card
 * and Descendants walk the live Xamarin.Forms element tree on the UI thread when the screen text
 * alone cannot show a card's state. The purchase test listens on MessagingCenter, and other tests
 * read the headless screen's overlay and toast lists to check which sheets are showing and how
 * long a toast lasts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HeadlessPhone;
using Xamarin.Forms;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Lecture actions from the library lists: rate, playlists, share, the overflow sheet, add and buy.
    /// </summary>
    [Collection("app")]
    public class LibraryActionTests
    {
        /// <summary>
        /// Lecture titles used by several tests to pick cards and playlist rows.
        /// </summary>
        const string Sepsis = "Sepsis: The First Hour";
        const string Afib = "Atrial Fibrillation: Rate or Rhythm";

        readonly AppFixture _app;

        public LibraryActionTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs the member in and waits for the Library tab's list.
        /// </summary>
        Phone OpenLibrary(string email = "librate@example.com", string password = "Librate#2024")
        {
            // Defaults to the rating member; pass another member to start from a different
            // library.
            var phone = _app.SignIn(email, password);
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            // WaitIdle lets the list finish loading before a test reads names or taps a card.
            phone.WaitIdle();
            return phone;
        }

        static List<string> Names(Phone phone)
        {
            // Each card prints its name as a "#NameLbl" label, so the matches come out in list
            // order from top to bottom.
            return Regex.Matches(phone.Screen(), "#NameLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            // Copying the children with ToArray walks a snapshot, so a change to the tree during
            // the walk does not break the enumeration.
            foreach (var child in ((IElementController)element).LogicalChildren.ToArray())
            {
                yield return child;
                // Depth-first pre-order: each child is yielded before its own descendants.
                foreach (var d in Descendants(child))
                {
                    yield return d;
                }
            }
        }

        /// <summary>
        /// The card of the named lecture in the showing lecture list.
        /// </summary>
        static ViewCell Card(Phone phone, string lecture)
        {
            // Runs on the UI thread through Invoke, collects the templated cells of every ListView
            // on the current page and returns the first ViewCell holding a Label whose text is
            // exactly the lecture title; First throws if no card matches.
            return phone.Invoke(() => Descendants(Shell.Current.CurrentPage).OfType<ListView>().SelectMany(l => ((ITemplatedItemsView<Cell>)l).TemplatedItems).OfType<ViewCell>()
                .First(c => Descendants(c.View).OfType<Label>().Any(l => l.Text == lecture)));
        }

        /// <summary>
        /// Opens the overflow ("...") sheet of the named lecture's card.
        /// </summary>
        static void Overflow(Phone phone, string lecture)
        {
            // InRow finds the overflow image in the row that holds the lecture, so the right
            // card's sheet opens.
            phone.Tap(AppFixture.InRow(phone, lecture, "OverflowX.png"));
            Assert.True(phone.WaitFor("overlay OverflowActionSheet"), phone.Screen());
        }

        [Fact]
        public void RatingALectureFromTheRateSheetRanksItByThatRating()
        {
            using var phone = OpenLibrary();
            Overflow(phone, Sepsis);
            phone.Tap("Rate");
            Assert.True(phone.WaitFor("overlay RateActionSheet"), phone.Screen());
            // Picks the fourth rating image on the sheet before submitting.
            phone.Tap("RateImage4");
            phone.Tap("Submit");
            phone.WaitIdle();

            Assert.Contains("Rating updated.", phone.Toasts);
            Assert.DoesNotContain("overlay RateActionSheet", phone.Screen());
            phone.Tap("SortButton");
            phone.Tap("Highest Rated");
            phone.WaitIdle();
            // With the new rating, Highest Rated must place the lecture second, directly after
            // "Preventing Medical Errors".
            Assert.Equal(new[] { "Preventing Medical Errors", Sepsis }, Names(phone).Take(2));
        }

        [Fact]
        public void LecturesAddedToAnExistingPlaylistJoinItsList()
        {
            using var phone = OpenLibrary();
            Overflow(phone, Afib);
            phone.Tap("Add to Playlist");
            // In multi-select mode Row selects each named lecture; the one whose sheet was used is
            // selected explicitly too.
            phone.Row("LibraryListView", Afib);
            phone.Row("LibraryListView", Sepsis);
            phone.Tap("MultiSelectSubmitButton");
            Assert.True(phone.WaitFor("#AddToPlaylistPopUp"), phone.Screen());
            phone.Tap("Weekend Listening");
            phone.Tap("PopUpSaveButton");
            phone.WaitIdle();
            Assert.DoesNotContain("#AddToPlaylistPopUp", phone.Screen());

            phone.Tap("Playlists");
            Assert.True(phone.WaitFor("Weekend Listening"), phone.Screen());
            // The playlist's title, created date and count print on consecutive labels; after the
            // two additions the count must read 3 Courses.
            Assert.Matches("\"Weekend Listening\"\\s+Label #createdDate \"[^\"]*\"\\s+Label #CountDuration \"3 Courses", phone.Screen());
        }

        /// <summary>
        /// Opens the member's named playlist from the Playlists tab.
        /// </summary>
        static void OpenPlaylist(Phone phone, string playlist)
        {
            phone.Tap("Playlists");
            // Waiting for the playlist's own label keeps the tap from landing before the Playlists
            // list has loaded.
            Assert.True(phone.WaitFor("#playListLabel \"" + playlist + "\""), phone.Screen());
            phone.Tap(playlist);
            Assert.True(phone.WaitFor("page PlaylistLecturesPage"), phone.Screen());
            phone.WaitIdle();
        }

        [Fact]
        public void LecturesRemovedFromAPlaylistLeaveItsList()
        {
            using var phone = OpenLibrary();
            OpenPlaylist(phone, "Trim List");
            Overflow(phone, Afib);
            phone.Tap("Remove from Playlist");
            phone.Row("LibraryListView", Afib);
            phone.Tap("MultiSelectSubmitButton");
            phone.WaitIdle();

            Assert.Contains("Lecture removed from the playlist.", phone.Toasts);
            // Ordered by name because the test pins which lectures remain, not their order.
            Assert.Equal(new[] { "Preventing Medical Errors", Sepsis }, Names(phone).OrderBy(n => n));
        }

        [Fact]
        public void SharingALectureHandsTheServersLinkToTheShareSheet()
        {
            using var phone = OpenLibrary();
            OpenPlaylist(phone, "Trim List");
            Overflow(phone, Sepsis);
            phone.Tap("Share");
            phone.WaitIdle();

            // The share line must name the lecture and carry the server-built link, including the
            // playlist the lecture was shared from.
            Assert.Matches("(?m)^share: " + Regex.Escape(Sepsis) + " http://127\\.0\\.0\\.1:\\d+/share/104\\?playlist=\\d+$", phone.Screen());
        }

        /// <summary>
        /// Searches the keyword and shows the Catalog tab of the results.
        /// </summary>
        static void OpenCatalog(Phone phone, string keyword)
        {
            phone.Tap("Search");
            Assert.True(phone.WaitFor("page SearchPage"), phone.Screen());
            phone.Type("SearchKeyword", keyword);
            // Submit sends the keyword; the results page then offers the Catalog tab.
            phone.Submit("SearchKeyword");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            phone.Tap("Catalog");
            phone.WaitIdle();
        }

        [Fact]
        public void ACatalogLectureAddedToMyLibraryShowsThere()
        {
            using var phone = _app.SignIn("libbuy@example.com", "Libbuy#2024");
            OpenCatalog(phone, "bias");
            // The keyword must match exactly one catalog lecture, so the single ADD button belongs
            // to it.
            Assert.Equal(new[] { "Recognizing Implicit Bias" }, Names(phone));
            phone.Tap("ADDImageButton");
            phone.WaitIdle();

            Assert.Contains("Lecture added to My Library.", phone.Toasts);
            // Once added, the card swaps its ADD button for a play button.
            Assert.DoesNotContain("#ADDImageButton", phone.Screen());
            Assert.Contains("#PlayImageButton", phone.Screen());
            phone.Tap("Library");
            // Pulling the list refreshes it so the newly added lecture is fetched.
            phone.Pull("LibraryListView");
            Assert.True(phone.WaitFor("#NameLbl \"Recognizing Implicit Bias\""), phone.Screen());
        }

        [Fact]
        public void BuyingALectureTheStoreLeavesUnpaidKeepsItsCardBuyable()
        {
            using var phone = _app.SignIn("libbuy@example.com", "Libbuy#2024");
            OpenCatalog(phone, "fibrillation");
            // Each purchase status, and whether the card then shows the purchase pending.
            var statuses = new List<string>();
            // A distinct object, used as the subscriber token so exactly this subscription can be
            // removed at the end.
            var listener = new object();
            phone.Invoke(() =>
            {
                // Subscribed on the UI thread; each message is handled on the main thread, where
                // Card can read the live card, and recorded as lecture id, status and whether the
                // pending image is visible.
                MessagingCenter.Subscribe<object, NorveLix.Utils.PurchaseStatus>(listener, "Product purchase status", (s, e) => Device.BeginInvokeOnMainThread(() =>
                    statuses.Add(e.LectureId + " " + e.status + " " + Card(phone, Afib).FindByName<VisualElement>("PendingImageButton").IsVisible)));
                return 0;
            });
            // Before buying, the card offers a tappable buy frame showing the price.
            Assert.Contains("Frame #BuyImageButton (tappable)\n", phone.Screen());
            Assert.Contains("#BuyImageButtonText \"$19.99\"", phone.Screen());
            phone.Tap("BuyImageButton");
            phone.WaitIdle();

            // Exactly two messages must arrive: a start with the pending image showing, then a
            // failure with it hidden again.
            Assert.Equal(new[] { "108 started True", "108 Failed False" }, statuses);
            Assert.Contains("#BuyImageButtonText \"$19.99\"", phone.Screen());
            Assert.DoesNotContain("#PendingImageButton", phone.Screen());
            phone.Back();
            // Searching again shows the card still priced and not pending after a fresh load.
            OpenCatalog(phone, "fibrillation");
            Assert.Contains("#BuyImageButtonText \"$19.99\"", phone.Screen());
            Assert.DoesNotContain("#PendingImageButton", phone.Screen());
            phone.Invoke(() =>
            {
                // Removes the subscription so later tests in the collection do not add to this
                // list.
                MessagingCenter.Unsubscribe<object, NorveLix.Utils.PurchaseStatus>(listener, "Product purchase status");
                return 0;
            });
        }

        /// <summary>
        /// The options the showing overflow sheet offers, top to bottom.
        /// </summary>
        static List<string> SheetOptions(Phone phone)
        {
            string screen = phone.Screen();
            // Starts the text at the overlay so rows of the list behind the sheet are not counted.
            screen = screen.Substring(screen.IndexOf("overlay OverflowActionSheet"));
            // Each option prints as a numbered row followed by its label.
            return Regex.Matches(screen, "row \\d+\\s+Label \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void TheOverflowSheetOffersTheActionsOfTheListItIsOpenedFrom()
        {
            using var phone = OpenLibrary();
            Overflow(phone, Sepsis);
            // From the library list the sheet offers Add to Playlist and Archive but neither
            // Remove nor Share.
            Assert.Equal(new[] { "More Information", "Add to Playlist", "Rate", "Archive" }, SheetOptions(phone));
            phone.Tap("Cancel");
            phone.Tap("Archived");
            phone.WaitIdle();
            Overflow(phone, "Heart Failure Update 2025");
            // An archived lecture's sheet offers Unarchive and no playlist action.
            Assert.Equal(new[] { "More Information", "Rate", "Unarchive" }, SheetOptions(phone));
            phone.Tap("Cancel");
            OpenPlaylist(phone, "Trim List");
            Overflow(phone, "Preventing Medical Errors");
            // Inside a playlist the sheet adds Remove from Playlist and Share.
            Assert.Equal(new[] { "More Information", "Remove from Playlist", "Rate", "Share", "Archive" }, SheetOptions(phone));
            phone.Tap("Cancel");
            Assert.DoesNotContain("overlay OverflowActionSheet", phone.Screen());

            phone.Back();
            OpenCatalog(phone, "sepsis");
            // Catalog cards show a More Information button and no overflow button.
            Assert.Contains("ImageButton #MoreInformationImageButton", phone.Screen());
            Assert.DoesNotContain("#OverflowImageButton", phone.Screen());
        }

        [Fact]
        public void ARatingNeedsAMinuteListenedAndCancelSendsNone()
        {
            using var phone = OpenLibrary();
            Overflow(phone, Afib);
            phone.Tap("Rate");
            phone.WaitIdle();
            // For a lecture without a minute listened, Rate leaves the overflow sheet open and no
            // rate sheet appears.
            Assert.Contains("overlay OverflowActionSheet", phone.Screen());
            Assert.DoesNotContain("overlay RateActionSheet", phone.Screen());
            phone.Tap("Cancel");

            Overflow(phone, Sepsis);
            phone.Tap("Rate");
            Assert.True(phone.WaitFor("overlay RateActionSheet"), phone.Screen());
            phone.Tap("RateImage2");
            phone.Tap("Cancel");
            phone.WaitIdle();
            Assert.DoesNotContain("overlay RateActionSheet", phone.Screen());
            // Cancel closes the rate sheet without sending the picked rating, so no update toast
            // is raised.
            Assert.DoesNotContain("Rating updated.", phone.Toasts);
        }

        [Fact]
        public void TheSheetsShowOneAtATimeOverTheActivityAndBackLeavesThemOpen()
        {
            using var phone = OpenLibrary();
            phone.Tap("SortButton");
            Assert.True(phone.WaitFor("overlay SortByActionSheet"), phone.Screen());
            phone.Back();
            // The hardware back does not close a sheet.
            Assert.Contains("overlay SortByActionSheet", phone.Screen());
            phone.Tap("Cancel");

            Overflow(phone, Sepsis);
            phone.Back();
            Assert.Contains("overlay OverflowActionSheet", phone.Screen());
            phone.Tap("Rate");
            Assert.True(phone.WaitFor("overlay RateActionSheet"), phone.Screen());
            phone.Back();
            // Lists each showing overlay by page type and whether it can be cancelled, read on the
            // UI thread.
            var overlays = phone.Invoke(() => Android.Headless.Screen.Overlays.Select(o => o.Page.GetType().Name + " " + o.Cancelable).ToList());
            // Only the rate sheet may show, replacing the overflow sheet, and it cannot be
            // cancelled.
            Assert.Equal(new[] { "RateActionSheet False" }, overlays);
            phone.Tap("Cancel");
            Assert.Empty(phone.Invoke(() => Android.Headless.Screen.Overlays.ToList()));
        }

        [Fact]
        public void LecturesAlreadyInThePlaylistAreRefusedWithTheServersReason()
        {
            using var phone = OpenLibrary();
            Overflow(phone, "Safe Opioid Prescribing");
            phone.Tap("Add to Playlist");
            phone.Row("LibraryListView", "Safe Opioid Prescribing");
            phone.Tap("MultiSelectSubmitButton");
            Assert.True(phone.WaitFor("#AddToPlaylistPopUp"), phone.Screen());
            phone.Tap("Weekend Listening");
            phone.Tap("PopUpSaveButton");
            phone.WaitIdle();

            // The server's refusal is shown as a single toast of short length, and the popup stays
            // open for another choice.
            Assert.Equal(Android.Widget.ToastLength.Short, phone.Invoke(() => Android.Headless.Screen.Toasts.Single(t => t.Text == "The lectures are already in the playlist.").Length));
            Assert.Contains("#AddToPlaylistPopUp", phone.Screen());
        }
    }
}
