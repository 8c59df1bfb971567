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
    /// are only read; crna's are created and changed here.
    /// </summary>
    [Collection("app")]
    public class PlaylistTests
    {
        readonly AppFixture _app;

        public PlaylistTests(AppFixture app)
        {
            _app = app;
        }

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
            return Regex.Matches(phone.Screen(), "#playListLabel \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>
        /// Taps the index-th image button showing the given picture (the playlist cards' overflow and play
        /// buttons carry no name).
        /// </summary>
        static void TapImage(Phone phone, string file, int index = 0)
        {
            phone.Invoke(() =>
            {
                var button = Descendants(phone.CurrentPage).OfType<Xamarin.Forms.ImageButton>()
                    .Where(b => (b.Source as Xamarin.Forms.FileImageSource)?.File == file).ElementAt(index);
                ((Xamarin.Forms.IButtonController)button).SendClicked();
                return 0;
            });
            phone.WaitIdle();
        }

        static IEnumerable<Xamarin.Forms.Element> Descendants(Xamarin.Forms.Element element)
        {
            foreach (var child in ((Xamarin.Forms.IElementController)element).LogicalChildren.ToArray())
            {
                yield return child;
                foreach (var d in Descendants(child))
                {
                    yield return d;
                }
            }
        }

        static void CloseDisclosures(Phone phone)
        {
            if (phone.WaitFor("page MoreInformationPage", System.TimeSpan.FromSeconds(3)))
            {
                phone.Tap("btnClose");
            }
        }


        /// <summary>
        /// Taps the image button showing the given picture on the card of the named playlist.
        /// </summary>
        static void TapOnCard(Phone phone, string playlist, string file)
        {
            phone.Invoke(() =>
            {
                var card = Descendants(phone.CurrentPage).Where(e => e.GetType().Name == "ListViewItemHost")
                    .First(h => Descendants(h).OfType<Xamarin.Forms.Label>().Any(l => l.Text == playlist));
                var button = Descendants(card).OfType<Xamarin.Forms.ImageButton>().First(b => (b.Source as Xamarin.Forms.FileImageSource)?.File == file);
                ((Xamarin.Forms.IButtonController)button).SendClicked();
                return 0;
            });
            phone.WaitIdle();
        }

        static void Overflow(Phone phone, string playlist, string option)
        {
            TapOnCard(phone, playlist, "OverflowX.png");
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
            Assert.True(phone.WaitFor("#playListLabel \"" + name + "\""), phone.Screen());
        }

        [Fact]
        public void ThePlaylistsTabShowsItsTabsAndHidesRenroriaDuringTheTrial()
        {
            string alice;
            using (var phone = OpenPlaylists())
            {
                alice = phone.Screen();
            }
            using var trial = OpenPlaylists("trial@example.com", "Trial#2024");

            foreach (var tab in new[] { "My Playlists", "By BelneLio", "By RENRORIA", "By Melririx", "By Continuum", "Downloaded", "Archived" })
            {
                Assert.Contains("Button \"" + tab + "\"", alice);
            }
            Assert.DoesNotContain("By RENRORIA", trial.Screen());
            Assert.Contains("Button \"By BelneLio\"", trial.Screen());
            Assert.Empty(trial.Errors);
        }

        [Fact]
        public void MyPlaylistsListsTheMembersPlaylistsWithTheirLectureCounts()
        {
            using var phone = OpenPlaylists();
            string screen = phone.Screen();

            Assert.Contains("Label \"2 Playlists\"", screen);
            Assert.Equal(new[] { "Morning Commute", "Regional Review" }, Playlists(phone).OrderBy(n => n));
            Assert.Matches("#playListLabel \"Morning Commute\"\\s+Label #createdDate \"[^\"]*\"\\s+Label #CountDuration \"2 Courses", screen);
            Assert.DoesNotContain("Old Favorites", screen);
        }

        [Fact]
        public void CreatingAPlaylistAddsItToMyPlaylists()
        {
            using var phone = OpenPlaylists("crna@example.com", "Crna#2024");
            int before = Playlists(phone).Count;
            Create(phone, "Night Shift");

            Assert.Equal(before + 1, Playlists(phone).Count);
            Assert.Matches("#playListLabel \"Night Shift\"\\s+Label #createdDate \"[^\"]*\"\\s+Label #CountDuration \"0 Course", phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ANewPlaylistNeedsANameNotTakenYet()
        {
            using var phone = OpenPlaylists();
            int before = Playlists(phone).Count;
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
            phone.Prompt("Final One");
            Assert.True(phone.WaitFor("#playListLabel \"Final One\""), phone.Screen());
            Assert.DoesNotContain("Draft One", Playlists(phone));

            Overflow(phone, "Final One", "Delete Playlist");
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
            Assert.DoesNotContain("Shelved", Playlists(phone));
            phone.Tap("Archived");
            Assert.True(phone.WaitFor("#playListLabel \"Shelved\""), phone.Screen());
            TapOnCard(phone, "Shelved", "OverflowX.png");
            phone.Tap("UnArchive Playlist");
            phone.WaitIdle();

            phone.Tap("My Playlists");
            Assert.True(phone.WaitFor("#playListLabel \"Shelved\""), phone.Screen());
            phone.Tap("Archived");
            phone.WaitIdle();
            Assert.DoesNotContain("Shelved", Playlists(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void DownloadingAPlaylistListsItUnderDownloadedAlsoOfflineUntilTheDownloadIsRemoved()
        {
            using var phone = OpenPlaylists();
            Overflow(phone, "Regional Review", "Download");
            phone.WaitIdle();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => phone.Toasts.Contains("Download complete."), 20000), phone.Screen());
            phone.Tap("Downloaded");
            Assert.True(phone.WaitFor("#playListLabel \"Regional Review\""), phone.Screen());
            phone.Offline();
            phone.WaitIdle();
            Assert.Contains("Regional Review", Playlists(phone));
            Assert.DoesNotContain("Button \"My Playlists\"", phone.Screen());
            phone.Online();
            phone.WaitIdle();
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
            var names = Regex.Matches(phone.Screen(), "#NameLbl \"([^\"]*)\"").Select(m => m.Groups[1].Value).OrderBy(n => n);

            Assert.Equal(new[] { "Opioid-Sparing Anesthesia", "Ultrasound-Guided Nerve Blocks" }, names);
            Assert.Contains("\"2 Courses\"", phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PlayingAPlaylistFromItsCardOpensThePlayer()
        {
            using var phone = OpenPlaylists();
            TapOnCard(phone, "Morning Commute", "LibCardPlayX.png");
            CloseDisclosures(phone);
            Assert.True(phone.WaitFor("#LectureName \"Managing the Difficult Airway\""), phone.Screen());
            phone.Tap("MinimizeButton");
            phone.WaitIdle();
            phone.Tap("Regional Review");
            Assert.True(phone.WaitFor("page PlaylistLecturesPage"), phone.Screen());
            phone.Tap("Play All");
            CloseDisclosures(phone);
            Assert.Matches("#LectureName \"(Opioid-Sparing Anesthesia|Ultrasound-Guided Nerve Blocks)\"", phone.Screen());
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
            phone.Tap("btnAdd");
            Assert.True(phone.WaitFor("page SubGroupPlaylistsPage"), phone.Screen());
            phone.WaitIdle();
            Assert.DoesNotContain("Infectious Disease", Playlists(phone));
            Assert.Empty(phone.Errors);
        }
    }
}
