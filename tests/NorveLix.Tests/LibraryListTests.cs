using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ApiSDK.MyLibrary.Overflowmenu;
using HeadlessPhone;
using MediaManager;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Library lists and lecture actions from the phone against the server stand-in: pull to refresh, paging,
    /// catalog samples, downloads, and the library offline. Members (seed): libpage@ (22 lectures, 21 listed:
    /// one expired), libpull@ (auto-archive on pass; "Library Paging Part 1" passed), libdown@ (Parts 4, 5 and
    /// the hour-long Part 10), bob@ (trial ended: catalog cards offer a sample).
    /// </summary>
    [Collection("app")]
    public class LibraryListTests
    {
        readonly AppFixture _app;

        /// <summary>
        /// xUnit hands in the one collection fixture, so every fact here shares a single server and
        /// its seed state.
        /// </summary>
        public LibraryListTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs the member in and waits for the Library tab's list.
        /// </summary>
        Phone OpenLibrary(string email, string password)
        {
            // SignIn starts a fresh phone and closes the quick guide. Waiting for the list's
            // x:Name keeps later screen reads from catching the login page.
            var phone = _app.SignIn(email, password);
            Assert.True(phone.WaitFor("#LibraryListView"), phone.Screen());
            return phone;
        }

        /// <summary>
        /// The lecture names the cards of the showing list print, top to bottom.
        /// </summary>
        static List<string> Names(Phone phone)
        {
            // Each card prints #NameLbl followed by its quoted name. The matches come in screen
            // order, which is the list's order from top to bottom.
            return Regex.Matches(phone.Screen(), "#NameLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>
        /// The download icon the card of the lecture shows.
        /// </summary>
        static string DownloadIcon(Phone phone, string lecture)
        {
            // From the lecture's #NameLbl the pattern skips, lazily, any later #-tagged elements
            // that are not another #NameLbl, up to the first #DownloadImgBtn. It captures the last
            // word before .png, so source=a.b.DownloadOffX.png gives DownloadOffX. The lecture
            // name goes into the pattern unescaped, so it is read as regex syntax, and no match
            // returns "".
            return Regex.Match(phone.Screen(), "#NameLbl \"" + lecture + "\"[^#]*(?:#(?!NameLbl)[^#]*)*?#DownloadImgBtn source=\\S*?\\.(\\w+)\\.png").Groups[1].Value;
        }

        /// <summary>
        /// Opens a tab and waits for its list.
        /// </summary>
        static void Pick(Phone phone, string tab)
        {
            // WaitIdle lets the tab's reload finish before the caller reads Names.
            phone.Tap(tab);
            phone.WaitIdle();
        }

        [Fact]
        public void PullToRefreshReloadsTheListAfterTheDailyServerRequest()
        {
            using var phone = OpenLibrary("libpull@example.com", "Libpull#2024");
            Assert.Contains("Library Paging Part 1", Names(phone));

            // The pull runs the once-a-day server request, which archives the passed Part 1 for
            // this auto-archive member. Afterwards only Parts 2 and 3 stay under All, and Part 1
            // moves to Archived.
            phone.Pull("LibraryListView");
            Assert.Equal(new[] { "Library Paging Part 2", "Library Paging Part 3" }, Names(phone));
            Pick(phone, "Archived");
            Assert.Equal(new[] { "Library Paging Part 1" }, Names(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheServerRequestOfAPullRunsOnceADay()
        {
            using var phone = OpenLibrary("libpull@example.com", "Libpull#2024");
            phone.Pull("LibraryListView");
            Pick(phone, "Archived");
            // The daily request may already have run in an earlier fact, so Part 1 is either
            // archived by this pull or was archived before. Either way it sits under Archived, and
            // the unarchive steps run only when that tab lists it.
            if (Names(phone).Contains("Library Paging Part 1"))
            {
                // Unarchive is a multi-select action: the overflow menu picks it, Row selects the
                // list's first row ("0"), and the submit button applies it.
                phone.Tap("OverflowImageButton");
                phone.Tap("Unarchive");
                phone.Row("LibraryListView", "0");
                phone.Tap("MultiSelectSubmitButton");
                phone.WaitIdle();
            }
            Pick(phone, "All");
            Assert.Contains("Library Paging Part 1", Names(phone));

            // This second pull of the day skips the server request, so the unarchived Part 1 stays
            // listed instead of being archived again.
            phone.Pull("LibraryListView");
            Assert.Contains("Library Paging Part 1", Names(phone));
        }

        [Fact]
        public void ScrollingToTheLastCardLoadsTheNextPage()
        {
            using var phone = OpenLibrary("libpage@example.com", "Libpage#2024");
            var first = Names(phone);
            // The first page holds 20 cards. The seed lists 21 lectures, so the next page brings
            // exactly one.
            Assert.Equal(20, first.Count);

            // Scrolling to the last card requests the next page. Its card must be appended after
            // the first 20 unchanged ones, with no name repeated.
            phone.Scroll("LibraryListView");
            var all = Names(phone);
            Assert.Equal(21, all.Count);
            Assert.Equal(first, all.Take(20));
            Assert.Equal(21, all.Distinct().Count());

            // A further scroll finds no more lectures and must leave the list as it was.
            phone.Scroll("LibraryListView");
            Assert.Equal(all, Names(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ALaterPageThatComesBackEmptyKeepsTheLoadedList()
        {
            using var phone = OpenLibrary("libpage@example.com", "Libpage#2024");
            var first = Names(phone);
            // A lecture archived elsewhere meanwhile leaves the next page empty.
            var api = phone.Invoke(() => NorveLix.App.ServiceProvider.GetService<ApiSDK.IMobileApi>());
            // Task.Run keeps the blocking Result off the phone's thread. Archiving lecture 101
            // moves the server's paging, so the next-page request comes back empty.
            Assert.True(Task.Run(() => api.SetLectureArchive(new ArchiveLectureRequest(new List<int> { 101 }, true))).Result);
            try
            {
                phone.Scroll("LibraryListView");
                Assert.Equal(first, Names(phone));
            }
            finally
            {
                // The finally unarchives 101 even when the asserts fail, so later facts see 21
                // listed lectures again.
                Task.Run(() => api.SetLectureArchive(new ArchiveLectureRequest(new List<int> { 101 }, false))).Wait();
            }
        }

        [Fact]
        public void ACatalogCardPlaysItsNinetySecondSample()
        {
            // This seed member's trial has ended, so catalog cards offer a sample button.
            using var phone = _app.SignIn("bob@example.com", "Bob#20245");
            phone.Tap("Search");
            Assert.True(phone.WaitFor("page SearchPage"), phone.Screen());
            phone.Type("SearchKeyword", "sepsis");
            phone.Submit("SearchKeyword");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
            Pick(phone, "Catalog");
            Assert.Equal("Sepsis: The First Hour", Names(phone).First());

            phone.Tap("SampleImgBtn");
            Assert.True(phone.WaitFor("page SampleAudioPlayerPage"), phone.Screen());
            Assert.Contains("Sepsis: The First Hour</body>\"", phone.Screen());
            Assert.Contains("#playpauseimage source=Pause_Icon.png", phone.Screen());
            // The queue's current item is read on the phone's thread; its MediaUri must point at
            // lecture 104's sample file.
            var sample = phone.Invoke(() => CrossMediaManager.Current.Queue.Current);
            Assert.Contains("/media/samples/104.wav", sample.MediaUri);
            // Duration is filled in only once the player has read the file, so it is polled for up
            // to five seconds rather than read once.
            Assert.True(SpinWait(() => sample.Duration == TimeSpan.FromSeconds(90)), sample.Duration.ToString());
            Assert.True(phone.Invoke(() => CrossMediaManager.Current.IsPlaying()));

            // The tap pauses: the icon turns to Play_Icon and MediaManager reports that nothing is
            // playing.
            phone.Tap("playpauseimage");
            Assert.Contains("#playpauseimage source=Play_Icon.png", phone.Screen());
            Assert.False(phone.Invoke(() => CrossMediaManager.Current.IsPlaying()));
            phone.Tap("btnClose");
            Assert.True(phone.WaitFor("page SearchResultPage"), phone.Screen());
        }

        [Fact]
        public void ADownloadShowsOnItsCardAndUnderDownloadedUntilItIsRemoved()
        {
            using var phone = OpenLibrary("libdown@example.com", "Libdown#2024");
            Assert.Equal("Library Paging Part 4", Names(phone).First());
            // DownloadOffX is the icon of a lecture not stored on the phone; a finished download
            // turns it into DownloadedOnLight.
            Assert.Equal("DownloadOffX", DownloadIcon(phone, "Library Paging Part 4"));

            phone.Tap("DownloadImgBtn");
            // Waiting for the DownloadedOnLight picture lets the download finish before the card
            // and the toasts are checked.
            Assert.True(phone.WaitFor("DownloadedOnLight"), phone.Screen());
            Assert.Equal("DownloadedOnLight", DownloadIcon(phone, "Library Paging Part 4"));
            Assert.Contains("Download complete.", phone.Toasts);
            Pick(phone, "Downloaded");
            Assert.Contains("Library Paging Part 4", Names(phone));

            phone.Tap("OverflowImageButton");
            phone.Tap("Remove Download");
            // Removal is also a multi-select action; here Row picks the card by its lecture name.
            phone.Row("LibraryListView", "Library Paging Part 4");
            phone.Tap("MultiSelectSubmitButton");
            phone.WaitIdle();
            Assert.Contains("Download removed.", phone.Toasts);
            Assert.DoesNotContain("Library Paging Part 4", Names(phone));
            Pick(phone, "All");
            // Back under All the card shows DownloadOffX again, so the phone holds no copy of Part
            // 4 for later facts.
            Assert.Equal("DownloadOffX", DownloadIcon(phone, "Library Paging Part 4"));
        }

        [Fact]
        public void ADownloadInProgressShowsItsProgressKeepsOthersWaitingAndCanBeCancelled()
        {
            using var phone = OpenLibrary("libdown@example.com", "Libdown#2024");
            phone.Tap("SortButton");
            phone.Tap("Name (A-Z)");
            phone.WaitIdle();
            // A-Z sorting compares names as text, so "Part 10" comes before "Part 4" and "Part 5"
            // because "1" sorts before "4".
            Assert.Equal("Library Paging Part 10", Names(phone).First());

            // The hour-long lecture takes seconds to come in; the phone goes on meanwhile.
            phone.Tap("DownloadImgBtn");
            // The five-second wait gives the hour-long download time to start and draw its
            // progress ring.
            Assert.True(phone.WaitFor("#DownloadCircleProgressView", TimeSpan.FromSeconds(5)), phone.Screen());
            // The pattern needs progress 0.something ending in a nonzero digit, so 0.05 or 0.25
            // match while 0 or 0.0 do not. This shows the ring has moved.
            Assert.Matches("#DownloadCircleProgressView.*\\n\\s+ProgressBar progress=0\\.\\d*[1-9]", phone.Screen());
            // A second download tap while one runs is refused with the busy toast, so Part 10
            // stays the only download.
            phone.Tap("DownloadImgBtn");
            Assert.Contains("Web client is busy, Please try again later", phone.Toasts);
            // Tapping the ring cancels. The card then loses the ring and shows DownloadOffX, no
            // completion toast follows, and the lecture is absent under Downloaded.
            phone.Tap("DownloadCircleProgressView");

            Assert.DoesNotContain("#DownloadCircleProgressView", phone.Screen());
            Assert.Equal("DownloadOffX", DownloadIcon(phone, "Library Paging Part 10"));
            Assert.DoesNotContain("Download complete.", phone.Toasts);
            Pick(phone, "Downloaded");
            Assert.DoesNotContain("Library Paging Part 10", Names(phone));
        }

        [Fact]
        public async Task OfflineOnlyDownloadedLecturesOpenAndOtherTabsSayWhy()
        {
            using var phone = OpenLibrary("libdown@example.com", "Libdown#2024");
            phone.Tap("SortButton");
            phone.Tap("Name (Z-A)");
            phone.WaitIdle();
            // Z-A puts Part 5 first, since "5" sorts after "4" and "10".
            Assert.Equal("Library Paging Part 5", Names(phone).First());
            phone.Tap("DownloadImgBtn");
            Assert.True(phone.WaitFor("DownloadedOnLight"), phone.Screen());

            try
            {
                // Offline, the All tab falls back to the downloaded lectures: it shows the same
                // cards as Downloaded and raises a toast saying why.
                phone.Offline();
                Pick(phone, "Downloaded");
                var downloaded = Names(phone);
                Assert.Contains("Library Paging Part 5", downloaded);
                Pick(phone, "All");
                Assert.Contains("Downloaded lectures are available offline.", phone.Toasts);
                Assert.Equal(downloaded, Names(phone));

                // Lectures other members downloaded on this phone are listed too.
                phone.Tap("MainGrid@" + downloaded.IndexOf("Library Paging Part 5"));
                Assert.True(phone.WaitFor("page AudioPlayerPage"), phone.Screen());
                Assert.Contains("#LectureName \"Library Paging Part 5\"", phone.Screen());
                // Played offline, the queued media is the stored file, ending in 7105.mp3, the
                // same id the finally deletes.
                Assert.EndsWith("7105.mp3", phone.Invoke(() => CrossMediaManager.Current.Queue.Current.MediaUri));
            }
            finally
            {
                // Going online first and then deleting download 7105 leaves later facts on a
                // connected phone with no copy of Part 5.
                phone.Online();
                await NorveLix.Models.LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { 7105 });
            }
        }

        /// <summary>
        /// Waits up to five seconds for the condition.
        /// </summary>
        static bool SpinWait(Func<bool> condition)
        {
            // SpinUntil returns false on timeout instead of throwing, so callers wrap the result
            // in Assert.True.
            return System.Threading.SpinWait.SpinUntil(condition, 5000);
        }
    }
}
