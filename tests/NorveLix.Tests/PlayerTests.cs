using System;
using System.Linq;
using System.Text.RegularExpressions;
using HeadlessPhone;
using NorveLix.Resources;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The audio player, opened as a member does: Library tab, tap a lecture's card. Members (seed): alice@
    /// (lecture 104 "Sepsis: The First Hour" never played, with a pre-test and a post-test); playerbookmark@ (lecture
    /// 112 "Recognizing Implicit Bias" bookmarked at 35 s of 55 s).
    /// </summary>
    [Collection("app")]
    public class PlayerTests
    {
        readonly AppFixture _app;

        public PlayerTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void ACardTapOpensTheLecturePausedAtItsBookmark()
        {
            // Its own member and lecture: a lecture another test downloads plays from the device's copy and its bookmark.
            using var phone = SignInToLibrary("playerbookmark@example.com", Player1Password);
            Assert.True(phone.WaitFor("Recognizing Implicit Bias"), phone.Screen());
            // The inner Between cuts the card from its quoted name to its play button. The outer
            // Between takes the number after progress=, the bookmark as a fraction of the
            // 55-second lecture; a bookmark at 35 s reads about 0.636.
            double progress = double.Parse(Between(Between(phone.Screen(), "\"Recognizing Implicit Bias\"", "#PlayImageButton"), "progress=", "\n"), System.Globalization.CultureInfo.InvariantCulture);
            Open(phone, "Recognizing Implicit Bias");
            // Multiplying back by 55 and rounding gives the second the player should open at:
            // 0.636 × 55 ≈ 35, shown as 00:00:35.
            string at = TimeSpan.FromSeconds(Math.Round(progress * 55)).ToString("hh\\:mm\\:ss");
            Assert.True(phone.WaitFor("#LectureStatus \"" + at + "\""), phone.Screen());
            // Reading the screen again after 1.5 s checks that the player stays paused at the
            // bookmark instead of starting to play.
            System.Threading.Thread.Sleep(1500);
            string screen = phone.Screen();

            Assert.Contains("#LectureStatus \"" + at + "\"", screen);
            Assert.Contains("#LectureName \"Recognizing Implicit Bias\"", screen);
            // A 55-second lecture prints its total as 00:00:55.
            Assert.Contains("#LectureTotalDur \"00:00:55\"", screen);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void SkipsMoveTheBookmarkAndSpeedCycles()
        {
            using var phone = OpenLecture("Managing the Difficult Airway");
            // The paused player has settled once its time reads the same twice.
            string previous = null, current = null;
            // Up to ten reads 700 ms apart, about seven seconds in all. The loop stops once two
            // reads in a row match; if none do, current keeps the last read.
            for (int i = 0; i < 10 && (current == null || current != previous); i++)
            {
                previous = current;
                System.Threading.Thread.Sleep(700);
                current = Between(phone.Screen(), "#LectureStatus \"", "\"");
            }

            // The status label uses hh:mm:ss, which TimeSpan.Parse reads back directly.
            var start = TimeSpan.Parse(current);
            phone.Tap("ForwardButton");
            // Forward adds 30 s and rewind then takes off 15 s: from 00:00:10 the label reads
            // 00:00:40, then 00:00:25.
            Assert.True(phone.WaitFor("#LectureStatus \"" + (start + TimeSpan.FromSeconds(30)).ToString("hh\\:mm\\:ss") + "\""), phone.Screen());
            phone.Tap("RewindButton");
            Assert.True(phone.WaitFor("#LectureStatus \"" + (start + TimeSpan.FromSeconds(15)).ToString("hh\\:mm\\:ss") + "\""), phone.Screen());

            var speeds = new System.Collections.Generic.List<string>();
            // Five taps from the default 1x visit every speed and come back to 1x, with 1.25x
            // coming first.
            for (int i = 0; i < 5; i++)
            {
                phone.Tap("SpeedButton");
                speeds.Add(Between(phone.Screen(), "#SpeedButton \"", "\""));
            }

            Assert.Equal(new[] { "1.25x", "1.5x", "2x", "0.5x", "1x" }, speeds);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PreTestAnswerEnablesSubmitAndSubmittingShowsThePeersResponses()
        {
            using var phone = OpenLecture("Sepsis: The First Hour");
            phone.Tap("Pre-test");
            Assert.True(phone.WaitFor("Somewhat"), phone.Screen());
            // Submit starts disabled because no answer has been picked yet.
            Assert.Contains("#PreTestSubmitBtn \"SUBMIT\" (disabled)", phone.Screen());

            phone.Tap("Somewhat");
            // Between keeps only the button's own line, so a "(disabled)" on any other element
            // does not count.
            Assert.DoesNotContain("(disabled)", Between(phone.Screen(), "#PreTestSubmitBtn", "\n"));
            phone.Tap("PreTestSubmitBtn");
            phone.WaitIdle();

            // The C# escapes yield a backslash before each quote, which is how the dump shows
            // quotes inside a quoted label.
            Assert.True(phone.WaitFor("Peers: 100% of members answered \\\"Somewhat\\\"."), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PostTestSubmitIsEnabledOnlyOnceEveryQuestionIsAnswered()
        {
            using var phone = OpenLecture("Opioid-Sparing Anesthesia");
            phone.Tap("Post-test");
            Assert.True(phone.WaitFor("Acetaminophen"), phone.Screen());
            phone.Tap("Acetaminophen");
            // With only one of the two questions answered, Submit must still be disabled.
            Assert.True(phone.WaitFor("#PostTestSubmitBtn \"SUBMIT\" (disabled)"), phone.Screen());

            phone.Tap("Postoperative opioid use");
            // The second answer enables Submit; the button's line is polled for up to five seconds
            // for that change.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => !Between(phone.Screen(), "#PostTestSubmitBtn", "\n").Contains("(disabled)"), 5000), phone.Screen());
        }

        [Fact]
        public void PostTestFailedIsRetakenAndPassedEarningTheCredit()
        {
            using var phone = SignInToLibrary();
            // The score loads after the page shows. Waiting up to ten seconds for a value other
            // than "0" keeps the starting credits from being read before they arrive.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Between(phone.Screen(), "#CreditScoreValue \"", "\"") != "0", 10000), phone.Screen());
            double credits = double.Parse(Between(phone.Screen(), "#CreditScoreValue \"", "\""), System.Globalization.CultureInfo.InvariantCulture);
            Open(phone, "Sepsis: The First Hour");
            phone.Tap("Post-test");
            Assert.True(phone.WaitFor("Lactate"), phone.Screen());
            phone.Tap("Give broad-spectrum antibiotics");
            phone.Tap("5 mL/kg");
            phone.Tap("Lactate");
            phone.Tap("PostTestSubmitBtn");
            // The first attempt gets 2 of 3 right, 67%. The retake button appears, and the wrong
            // answer is the one changed below.
            Assert.True(phone.WaitFor("You scored 67% (2 of 3)"), phone.Screen());

            phone.Tap("PostTestRetakeBtn");
            Assert.True(phone.WaitFor("PostTestSubmitBtn"), phone.Screen());
            // Only the fluid answer is changed; the other two stay picked from the first attempt,
            // which brings the score to 3 of 3.
            phone.Tap("30 mL/kg");
            phone.Tap("PostTestSubmitBtn");
            phone.WaitIdle();
            string screen = phone.Screen();

            Assert.Contains("You passed with 100% (3 of 3).", screen);
            Assert.DoesNotContain("PostTestRetakeBtn", screen);
            phone.Tap("MinimizeButton");
            // Passing adds 1.25 credits. "0.0#" prints one or two decimals, so 3.5 becomes "4.75"
            // and 2.75 becomes "4.0", matching the label.
            Assert.True(phone.WaitFor("#CreditScoreValue \"" + (credits + 1.25).ToString("0.0#", System.Globalization.CultureInfo.InvariantCulture) + "\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void NextAndPreviousMoveAlongTheLibraryList()
        {
            using var phone = OpenLecture("Opioid-Sparing Anesthesia");
            // In the library's order Managing the Difficult Airway follows Opioid-Sparing
            // Anesthesia. Either move may raise a first-play disclosures page, so it is closed
            // before the name is awaited.
            phone.Tap("PlayNextButton");
            CloseDisclosures(phone);
            Assert.True(phone.WaitFor("#LectureName \"Managing the Difficult Airway\""), phone.Screen());
            phone.Tap("PlayPreviousButton");
            CloseDisclosures(phone);
            Assert.True(phone.WaitFor("#LectureName \"Opioid-Sparing Anesthesia\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PlayRunsPauseHoldsAndTheMiniPlayerRestoresThePlayer()
        {
            using var phone = OpenLecture("Preventing Medical Errors");
            System.Threading.Thread.Sleep(1000);
            // The opened lecture starts paused. The first tap plays it for about 2.5 s and the
            // second tap pauses it, so the time must have moved and must not move again over the
            // next 1.5 s.
            string start = Between(phone.Screen(), "#LectureStatus \"", "\"");
            phone.Tap("playpauseimage");
            System.Threading.Thread.Sleep(2500);
            phone.Tap("playpauseimage");
            string paused = Between(phone.Screen(), "#LectureStatus \"", "\"");
            System.Threading.Thread.Sleep(1500);
            Assert.NotEqual(start, paused);
            Assert.Equal(paused, Between(phone.Screen(), "#LectureStatus \"", "\""));

            phone.Tap("MinimizeButton");
            // Minimizing leaves the mini player showing the lecture's name in lblSummary; tapping
            // it restores the player at the paused time.
            Assert.True(phone.WaitFor("#lblSummary \"Preventing Medical Errors\""), phone.Screen());
            phone.Tap("lblSummary");
            Assert.True(phone.WaitFor("#LectureStatus \"" + paused + "\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheSliderSeeksAndTheBookmarkIsReportedAfterThirtySecondsAndOnAMoveBack()
        {
            const string lecture = "Atrial Fibrillation: Rate or Rhythm";
            using (var phone = Open(SignInToLibrary(Player1, Player1Password), lecture))
            {
                // Typing into the slider seeks to that second. 40 s is the first move of this
                // session and is reported.
                phone.Type("LectureLength", "40");
                Assert.True(phone.WaitFor("#LectureStatus \"00:00:40\""), phone.Screen());
                // Twenty seconds on from the last bookmark is not reported.
                phone.Type("LectureLength", "60");
                Assert.True(phone.WaitFor("#LectureStatus \"00:01:00\""), phone.Screen());
            }

            using (var phone = SignInToLibrary(Player1, Player1Password))
            {
                // Only 40 s reached the server: 40 / 75 ≈ 0.533, compared to three decimals. The
                // move on to 60 s stayed under the thirty-second step.
                Assert.Equal(40 / 75d, CardProgress(phone, lecture), 3);
                phone.Tap(lecture);
                Assert.True(phone.WaitFor("#LectureStatus \"00:00:40\""), phone.Screen());
                // The lecture has been played before, so the card opens the player directly with
                // no disclosures page.
                Assert.DoesNotContain("page MoreInformationPage", phone.Screen());
                // A new phone runs a new app, whose last reported bookmark starts at nothing: a move on is reported first.
                phone.Type("LectureLength", "70");
                Assert.True(phone.WaitFor("#LectureStatus \"00:01:10\""), phone.Screen());
                // A move back is reported whatever its size, so after 70 s is reported, 10 s
                // follows. The next sign-in then reads 10 / 75 ≈ 0.133.
                phone.Type("LectureLength", "10");
                Assert.True(phone.WaitFor("#LectureStatus \"00:00:10\""), phone.Screen());
                Assert.Empty(phone.Errors);
            }

            using var again = SignInToLibrary(Player1, Player1Password);
            Assert.Equal(10 / 75d, CardProgress(again, lecture), 3);
        }

        [Fact]
        public void AutoplayMovesOnToTheNextLectureWhenOneEndsAndMarksItListened()
        {
            using (var phone = SignInToLibrary(Player1, Player1Password))
            {
                // Until the preference is read, a lecture that ends stays in the player, rewound.
                Open(phone, "Recognizing Implicit Bias");
                phone.Type("LectureLength", "52");
                phone.Tap("playpauseimage");
                // Seeking to 52 of 55 s and playing lets the lecture end within the 15-second
                // wait. With autoplay not yet read, it rewinds to 00:00:00 and stays on the same
                // lecture.
                Assert.True(phone.WaitFor("#LectureStatus \"00:00:00\"", TimeSpan.FromSeconds(15)), phone.Screen());
                Assert.Contains("#LectureName \"Recognizing Implicit Bias\"", phone.Screen());
                phone.Tap("MinimizeButton");

                // The member's autoplay preference is read from the server on the Auto Play page.
                phone.Tap(NorveLix.Fonts.WKIconCode.User);
                phone.Tap("Preferences");
                phone.Tap("Auto Play");
                // "[x]" marks the switch as on, so this member's preference is autoplay.
                Assert.True(phone.WaitFor("#StateSwitch_AutoPlay [x]"), phone.Screen());
                // The two Back steps and the arrow tap return to the library, where Open can find
                // the lecture cards again.
                phone.Back();
                phone.Back();
                phone.Tap(NorveLix.Fonts.WKIconCode.ArrowLeft);
                // The next lecture, opened once already, is loaded: autoplay moves on to it at once.
                Open(phone, "Antibiotic Stewardship in Primary Care");
                phone.Tap("MinimizeButton");
                Open(phone, "Massive Transfusion in Trauma");
                // Seeking Massive Transfusion to 82 s and playing lets it end within the 30-second
                // wait, after which autoplay opens the next lecture.
                phone.Type("LectureLength", "82");
                phone.Tap("playpauseimage");
                // The next lecture's first play opens its disclosures.
                Assert.True(phone.WaitFor("page MoreInformationPage", TimeSpan.FromSeconds(30)), phone.Screen());
                phone.Tap("btnClose");
                Assert.True(phone.WaitFor("#LectureName \"Antibiotic Stewardship in Primary Care\""), phone.Screen());
                Assert.Empty(phone.Errors);
            }

            using var again = SignInToLibrary(Player1, Player1Password);
            // A lecture that ends is marked listened, which its card shows as progress 1.
            Assert.Equal(1, CardProgress(again, "Massive Transfusion in Trauma"));
        }

        [Fact]
        public void PlayingAPlaylistsLectureMakesItTheLastPlayedPlaylist()
        {
            string[] before;
            using (var phone = Playlists(Player1, Player1Password))
            {
                before = ByLastPlayed(phone);
                // The member has exactly two playlists. Playing the one listed second under Last
                // Played must bring it to the top.
                Assert.Equal(2, before.Length);
                phone.Tap(before[1]);
                Assert.True(phone.WaitFor("#NameLbl"), phone.Screen());
                phone.WaitIdle();
                phone.Tap("Play All");
                CloseDisclosures(phone);
                Assert.True(phone.WaitFor("#LectureName"), phone.Screen());
                // Play All plays at once: the tap pauses (which records the playlist) once the player shows it playing.
                Assert.True(phone.WaitFor("#playpauseimage source=NorveLix.Resources.Images.CourseFlowPauseButtonExpanded.png"), phone.Screen());
                System.Threading.Thread.Sleep(1500);
                // The pause after 1.5 s of play is what records the playlist as last played;
                // WaitIdle lets that request finish before the phone is disposed.
                phone.Tap("playpauseimage");
                phone.WaitIdle();
                Assert.Empty(phone.Errors);
            }

            using var again = Playlists(Player1, Player1Password);
            // On a fresh sign-in, Last Played lists the two playlists in swapped order, most
            // recent first.
            Assert.Equal(new[] { before[1], before[0] }, ByLastPlayed(again));
        }

        [Fact]
        public void ADownloadedLecturePlaysOfflineFromItsFileItsTestsLoadBackOnlineAndItsBookmarkSyncsAtTheNextStart()
        {
            const string lecture = "Heart Failure Update 2025";
            using (var phone = SignInToLibrary(Player1, Player1Password))
            {
                // The library's first card is this lecture, so DownloadImgBtn reaches its button.
                Assert.Equal(lecture, Between(phone.Screen(), "#NameLbl \"", "\""));
                phone.Tap("DownloadImgBtn");
                // The completion toast is polled for up to 20 s while the file downloads.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => phone.Toasts.Contains("Download complete."), 20000), phone.Screen());
                // The first play, online, marks it in progress.
                Open(phone, lecture);
                phone.Tap("MinimizeButton");
                phone.WaitIdle();

                phone.Offline();
                phone.Tap("Downloaded");
                phone.WaitIdle();
                Open(phone, lecture);
                // Offline, the player loads the stored two-minute file, whose URI ends in 107.mp3.
                Assert.True(phone.WaitFor("#LectureTotalDur \"00:02:00\""), phone.Screen());
                Assert.EndsWith("107.mp3", phone.Invoke(() => MediaManager.CrossMediaManager.Current.Queue.Current.MediaUri));
                phone.Type("LectureLength", "45");
                Assert.True(phone.WaitFor("#LectureStatus \"00:00:45\""), phone.Screen());
                phone.Tap("Post-test");
                // Tests need the server: offline the tap only raises the offline toast, and back
                // online the same tap loads the questions.
                Assert.Contains(AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage, phone.Toasts);

                phone.Online();
                phone.Tap("Post-test");
                Assert.True(phone.WaitFor("Which is one of the four pillars of HFrEF therapy?"), phone.Screen());
                Assert.Empty(phone.Errors);
            }

            // The bookmark written offline goes to the server when the app starts again.
            using (var restarted = AppFixture.Settled(Phone.Start()))
            {
                // Phone.Start without StartFresh skips DeviceActions.Reset, so the bookmark stored
                // offline is still on the phone and goes out at start. The sleep gives that
                // request time before the phone closes.
                restarted.WaitIdle();
                System.Threading.Thread.Sleep(1500);
            }

            using var again = SignInToLibrary(Player1, Player1Password);
            // 45 / 120 = 0.375 is the offline bookmark, now on the server. The download of 107 is
            // then deleted, so later facts start without it.
            Assert.Equal(45 / 120d, CardProgress(again, lecture), 3);
            // The member removes the download, so the phone holds no lecture of this test for the next ones.
            NorveLix.Models.LectureGroup.DeleteMultipleDownloadedLectures(new System.Collections.Generic.List<int> { 107 }).GetAwaiter().GetResult();
        }

        [Fact]
        public void OfflineTheNextLectureNotDownloadedSaysWhyItDoesNotPlay()
        {
            using var phone = Open(SignInToLibrary(Player1, Player1Password), "Massive Transfusion in Trauma");
            try
            {
                phone.Offline();
                phone.Tap("PlayNextButton");
                // The next lecture has no stored copy, so offline the tap ends with the offline
                // toast as the latest toast and shows no loading indicator.
                Assert.Equal(AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage, phone.Toasts.Last());
                Assert.DoesNotContain("#ActInd", phone.Screen());
            }
            finally
            {
                // Online is restored in the finally so later facts do not start offline.
                phone.Online();
            }
        }

        [Fact]
        public void DisclosuresOpenOnTheFirstPlayAndTheSectionsShowTheLecturesTexts()
        {
            using var phone = SignInToLibrary("crna@example.com", "Crna#2024");
            Assert.True(phone.WaitFor("Managing the Difficult Airway"), phone.Screen());
            phone.Tap("Managing the Difficult Airway");
            Assert.True(phone.WaitFor("page MoreInformationPage"), phone.Screen());
            Assert.Contains("#lblTitle \"Disclosures\"", phone.Screen());
            // A first play opens the disclosures page. Its body text is kept to compare with the
            // player's Disclosures section.
            string disclosures = Between(phone.Screen(), "#lblBody \"", "\"");
            phone.Tap("btnClose");
            Assert.True(phone.WaitFor("#LectureName \"Managing the Difficult Airway\""), phone.Screen());

            phone.Tap("Disclosures");
            Assert.True(phone.WaitFor("#LblObjective \"Apply the difficult airway algorithm; choose between video and direct laryngoscopy.\""), phone.Screen());
            Assert.Contains("#LblDisclosures \"" + disclosures + "\"", phone.Screen());
            phone.Tap("Summary & Recommended Readings");
            Assert.True(phone.WaitFor("#LblSummary \"A stepwise approach to the anticipated and unanticipated difficult airway.\""), phone.Screen());
            Assert.Contains("#LblReadings", phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheStarsShowTheLecturesRatingWithAHalfStar()
        {
            using var phone = Open(SignInToLibrary(Player1, Player1Password), "Antibiotic Stewardship in Primary Care");
            // The rating images appear once the lecture's rating has loaded, so the count is
            // polled until five stars show.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Stars(phone).Length == 5, 5000), phone.Screen());

            // Three filled stars, one half-filled and one empty, in that order.
            Assert.Equal(new[] { "CardStarFilledX.png", "CardStarFilledX.png", "CardStarFilledX.png", "CardStarHalfFilledLightX.png", "CardStarEmptyX.png" }, Stars(phone));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void ACrnaMemberEvaluatesTheLectureOncePassingItsPostTest()
        {
            using var phone = Open(SignInToLibrary("crna@example.com", "Crna#2024"), "Safe Opioid Prescribing");
            phone.Tap("Evaluation");
            // Evaluation before passing the post-test is refused with a toast.
            Assert.Contains(AppResource.CompletePosttestBeforeEvaluationMessage, phone.Toasts);
            phone.Tap("Post-test");
            Assert.True(phone.WaitFor("Answer the questions below to earn 2 CRNA credits."), phone.Screen());
            phone.Tap("The prescription monitoring program");
            phone.Tap("Overdose risk is raised");
            phone.Tap("PostTestSubmitBtn");
            Assert.True(phone.WaitFor("page MoreInformationPage"), phone.Screen());
            // For this member the score comes up on the MoreInformationPage: 2 of 2 right is 100%.
            Assert.Contains("#lblBody \"You scored 100% (2 of 2).\"", phone.Screen());
            phone.Tap("btnClose");

            // After the score closes, the evaluation may already be showing; only when it is not
            // there within two seconds is the tab tapped.
            if (!phone.WaitFor("Strongly agree", TimeSpan.FromSeconds(2)))
            {
                phone.Tap("Evaluation");
            }
            Assert.True(phone.WaitFor("AANA ID: AANA-778812"), phone.Screen());
            phone.Tap("Strongly agree");
            // Lists on the page: 0 the evaluation's SfListView, 1 the objectives question, 2 and 3 the two speakers.
            phone.Row("3", "Excellent");
            // A comment on the bias question with no option picked: its editor is the first empty one ("").
            phone.Type("", "No bias noticed.");
            phone.Tap("EvaluationSubmitBtn");
            // Submitting with list 2 and the Yes/No choice unanswered shows this message in a
            // dialog, which Answer("Close") dismisses.
            Assert.Contains("You have to answer all multiple choice questions", phone.Screen());
            phone.Answer("Close");
            phone.Row("2", "Good");
            phone.Tap("Yes");
            phone.Tap("EvaluationSubmitBtn");
            Assert.True(phone.WaitFor("Thanks, your comments have been successfully submitted."), phone.Screen());
            Assert.Empty(phone.Errors);

            // Passing reported the lecture complete: its card shows the tick.
            using var again = SignInToLibrary("crna@example.com", "Crna#2024");
            Assert.True(again.WaitFor("Safe Opioid Prescribing"), again.Screen());
            // The completion tick sits between the card's name and its play button.
            Assert.Contains("#CreditCompletedImage source=", Between(again.Screen(), "#NameLbl \"Safe Opioid Prescribing\"", "#PlayImageButton"));
        }

        [Fact]
        public void ANonCmeMemberSeesTheNoticeInPlaceOfThePostTestTrackerAndTranscript()
        {
            // This member shares Player1's password but has no CME subscription.
            using var phone = SignInToLibrary("playernoncme@example.com", Player1Password);
            Open(phone, "Safe Opioid Prescribing");
            phone.Tap("Post-test");
            Assert.True(phone.WaitFor("Post-tests are part of CME subscriptions."), phone.Screen());
            // No post-test answer text may show beside the notice.
            Assert.DoesNotContain("Naloxone", phone.Screen());
            phone.Tap("MinimizeButton");
            phone.Tap("Tracker");
            Assert.True(phone.WaitFor("The credit tracker is part of CME subscriptions."), phone.Screen());
            phone.Tap(NorveLix.Fonts.WKIconCode.User);
            phone.Tap("Transcript");
            Assert.True(phone.WaitFor("Transcripts are part of CME subscriptions."), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheFreeTrialsOnePostTestIsOfferedUntilUsedThenAnUpgrade()
        {
            using (var phone = Open(SignInToLibrary("trial@example.com", "Trial#2024"), "Sepsis: The First Hour"))
            {
                phone.Tap("Post-test");
                Assert.True(phone.WaitFor("Lactate"), phone.Screen());
                // The trial's unused post-test loads its questions with no upgrade offer, and an
                // attempt is graded like any other.
                Assert.DoesNotContain("Upgrade here", phone.Screen());

                // The one post-test is graded and its score shown.
                phone.Tap("Give broad-spectrum antibiotics");
                phone.Tap("5 mL/kg");
                phone.Tap("Lactate");
                phone.Tap("PostTestSubmitBtn");
                Assert.True(phone.WaitFor("You scored 67% (2 of 3)"), phone.Screen());
            }

            // A trial member whose one post-test is already used gets the upgrade offer in place
            // of the questions.
            using var used = Open(SignInToLibrary("playertrial@example.com", Player1Password), "Sepsis: The First Hour");
            used.Tap("Post-test");
            Assert.True(used.WaitFor("Upgrade here to access more post test"), used.Screen());
            Assert.DoesNotContain("Lactate", used.Screen());
            Assert.Empty(used.Errors);
        }

        [Fact]
        public void TheSamplePlayerPlaysPausesAndCloses()
        {
            using var phone = _app.SignIn("bob@example.com", "Bob#20245");
            phone.Tap("Search");
            Assert.True(phone.WaitFor("page SearchPage"), phone.Screen());
            // Most Popular lists results without a keyword; its Catalog tab holds cards with
            // sample buttons.
            phone.Tap("Most Popular");
            phone.Tap("Catalog");
            Assert.True(phone.WaitFor("#SampleImgBtn"), phone.Screen());
            phone.Tap("SampleImgBtn");
            Assert.True(phone.WaitFor("page SampleAudioPlayerPage"), phone.Screen());
            // The sample starts playing on its own, so the pause icon shows before any tap.
            Assert.True(phone.WaitFor("#playpauseimage source=Pause_Icon.png"), phone.Screen());
            Assert.NotEqual("\"\"", Between(phone.Screen(), "#lblName ", "\n").Trim());

            phone.Tap("playpauseimage");
            Assert.True(phone.WaitFor("#playpauseimage source=Play_Icon.png"), phone.Screen());
            phone.Tap("btnClose");
            phone.WaitIdle();
            Assert.DoesNotContain("page SampleAudioPlayerPage", phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void LoggingOutStopsPlayback()
        {
            using var phone = OpenLecture("Preventing Medical Errors");
            phone.Tap("playpauseimage");
            // The state is read on the phone's thread after the play tap.
            Assert.True(phone.Invoke(() => MediaManager.CrossMediaManager.Current.State) == MediaManager.Player.MediaPlayerState.Playing);
            phone.Tap("MinimizeButton");
            phone.Tap(NorveLix.Fonts.WKIconCode.User);
            phone.Tap("Log Out");
            // Logging out routes the shell to //login, and the player must be fully stopped there,
            // not paused.
            Assert.True(phone.WaitFor("shell //login"), phone.Screen());

            Assert.Equal(MediaManager.Player.MediaPlayerState.Stopped, phone.Invoke(() => MediaManager.CrossMediaManager.Current.State));
            Assert.Empty(phone.Errors);
        }

        const string Player1 = "player1@example.com";
        const string Player1Password = "Player#2024";

        /// <summary>
        /// The pictures of the player's rating stars as the screen shows them.
        /// </summary>
        static string[] Stars(Phone phone)
        {
            // (?m) lets ^ match at each line start. Group 1 takes the indentation of the rating
            // StackLayout and group 2 every following line indented deeper, so only images nested
            // inside that layout are taken.
            var rating = Regex.Match(phone.Screen(), "(?m)^( *)StackLayout #StackLayoutRating\\n((\\1 +.*\\n)*)").Groups[2].Value;
            // Each capture is the picture name after the resource prefix, such as
            // CardStarFilledX.png.
            return Regex.Matches(rating, "Image source=NorveLix\\.Resources\\.Images\\.(\\S+)").Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>
        /// Waits for the card, then reads the number after progress= between its name and its play
        /// button: the bookmark over the lecture's length, from 0 to 1.
        /// </summary>
        static double CardProgress(Phone phone, string lecture)
        {
            Assert.True(phone.WaitFor(lecture), phone.Screen());
            return double.Parse(Between(Between(phone.Screen(), "#NameLbl \"" + lecture + "\"", "#PlayImageButton"), "progress=", "\n"), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Opens the Playlists tab and lets its list load before the caller sorts it.
        /// </summary>
        Phone Playlists(string email, string password)
        {
            var phone = SignInToLibrary(email, password);
            phone.Tap("Playlists");
            Assert.True(phone.WaitFor("page PlayListsPage"), phone.Screen());
            phone.WaitIdle();
            return phone;
        }

        /// <summary>
        /// Sorts the playlists by Last Played and returns their labels top to bottom, with the most
        /// recently played first.
        /// </summary>
        static string[] ByLastPlayed(Phone phone)
        {
            phone.Tap("SortLbl");
            phone.Tap("Last Played");
            Assert.True(phone.WaitFor("Sort by: Last Played"), phone.Screen());
            phone.WaitIdle();
            return Regex.Matches(phone.Screen(), "#playListLabel \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>
        /// Gives a first-play disclosures page three seconds to appear, so opening a lecture
        /// already played costs that wait.
        /// </summary>
        static void CloseDisclosures(Phone phone)
        {
            if (phone.WaitFor("page MoreInformationPage", TimeSpan.FromSeconds(3)))
            {
                phone.Tap("btnClose");
            }
        }

        /// <summary>
        /// Returns the text after the first start up to the next end. A missing start fails the
        /// fact and prints the whole text; a missing end returns everything after start.
        /// </summary>
        static string Between(string text, string start, string end)
        {
            int a = text.IndexOf(start, StringComparison.Ordinal);
            Assert.True(a >= 0, text);
            a += start.Length;
            int b = text.IndexOf(end, a, StringComparison.Ordinal);
            return b < 0 ? text.Substring(a) : text.Substring(a, b - a);
        }

        Phone OpenLecture(string name)
        {
            // Signs in the default member, whose lecture 104 has never been played, and opens the
            // named lecture.
            return Open(SignInToLibrary(), name);
        }

        Phone SignInToLibrary(string email = "alice@example.com", string password = "Alice#2024")
        {
            var phone = _app.SignIn(email, password);
            // SignIn closes a quick guide only if it already shows when the phone goes idle; this
            // catches one that opens later.
            if (phone.WaitFor("page QuickGuidePage", TimeSpan.FromSeconds(3)))
            {
                phone.Tap("BtnClose");
            }

            // The credit score marks the library page as loaded.
            Assert.True(phone.WaitFor("#CreditScoreValue"), phone.Screen());
            return phone;
        }

        static Phone Open(Phone phone, string name)
        {
            // Waits for the card's name, taps it, and closes any disclosures. Waiting for
            // #LectureName then confirms the player is open.
            Assert.True(phone.WaitFor(name), phone.Screen());
            phone.Tap(name);
            CloseDisclosures(phone);

            Assert.True(phone.WaitFor("#LectureName"), phone.Screen());
            return phone;
        }
    }
}
