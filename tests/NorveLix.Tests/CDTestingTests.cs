/*
 * Drives the CD testing screens end to end on a headless phone, signing a seeded member in and
 * walking from the account page to volumes, one volume's issues and the sections of one issue.
 * OpenCDTesting signs in and reaches the volume list, OpenIssue builds on it to land on issue 2 of
 * Volume 35, and Reopen backs out two levels and opens that issue again so its page is built anew
 * from a fresh volume load. Assertions read the printed screen, the phone's toasts and errors, and
 * the logs of tracked events and device actions. Row cuts one answer's lines out of a printed
 * screen so a test can read its radio state, and Wav builds a silent audio file for the player.
 * The tests share one fixture through the "app" collection, so each one relies on changing only
 * the server state it owns.
 */
using System;
using System.IO;
using System.Linq;
using HeadlessPhone;
using MediaManager;
using MediaManager.Player;
using Microsoft.AppCenter;
using NorveLix.Fonts;
using NorveLix.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// CD testing, from the account page's "CD Testing" row: volumes, a volume's issues, an issue's lectures,
    /// attestation, written summary, pre-test, post-test and evaluation. Members (seed): cd@ (issue 2 reviewed,
    /// issue 1 not purchased, issue 3 expired), cdnew@ (issue 2 not reviewed), cdcrna@ (CRNA, issue 2 reviewed);
    /// each part of the server state a test changes is changed by that test only.
    /// </summary>
    [Collection("app")]
    public class CDTestingTests
    {
        /// <summary>
        /// Shared by every test in the "app" collection; its SignIn returns the Phone that each
        /// test drives and disposes.
        /// </summary>
        readonly AppFixture _app;

        public CDTestingTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheAccountPagesCDTestingRowListsTheMembersVolumes()
        {
            using var phone = OpenCDTesting("cd@example.com", "Cdtest#2024");
            string screen = phone.Screen();

            // The screen text names the showing page as "page <Name>", so this pins the row to the
            // volumes page and not just to titles printed somewhere.
            Assert.Contains("page CDTestingPage", screen);
            Assert.Contains("Anesthesiology", screen);
            Assert.Contains("Volume 35", screen);
            Assert.Contains("Emergency Medicine", screen);
            Assert.Contains("Volume 12", screen);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void AVolumeListsItsIssuesAndShowAvailabilityHidesTheUnavailableOnes()
        {
            using var phone = OpenCDTesting("cd@example.com", "Cdtest#2024");
            phone.Tap("Volume 35");
            // WaitFor reports false on timeout, and the current screen is passed as the message so
            // a failure shows what was on the phone.
            Assert.True(phone.WaitFor("Issue 1:Airway"), phone.Screen());
            string all = phone.Screen();

            phone.Tap("Show availability");
            string available = phone.Screen();
            // Show All is tapped again so the final check sees the full count of two restored
            // after the filter.
            phone.Tap("Show All");

            // Counts print as quoted labels: "2 issues" with everything shown, "1 issues" once the
            // unavailable issue is hidden.
            Assert.Contains("\"2 issues\"", all);
            // Position in the printed text gives list order: issue 2 must print before issue 1.
            Assert.True(all.IndexOf("Issue 2:Regional Anesthesia Today") < all.IndexOf("Issue 1:Airway and Ventilation"), all);
            Assert.Contains("\"Unavailable\"", all);
            Assert.Contains("\"1 issues\"", available);
            Assert.DoesNotContain("Issue 1:Airway", available);
            Assert.Contains("Issue 2:Regional Anesthesia Today", available);
            Assert.Contains("\"2 issues\"", phone.Screen());
        }

        [Fact]
        public void AnIssueListsItsLecturesAlsoWhenOpenedAgainOffline()
        {
            using var phone = OpenIssue("cd@example.com", "Cdtest#2024");
            phone.Tap("Lectures");
            string online = phone.Screen();
            // Back returns to the volume page, so the second open of the issue and its lectures
            // happens with the phone offline.
            phone.Back();
            phone.Offline();
            phone.Tap("Issue 2:Regional");
            phone.Tap("Lectures");
            string offline = phone.Screen();
            // Connectivity comes back before any assertion can throw, so the phone is online again
            // whichever check fails.
            phone.Online();

            // Had the lectures section refused to open offline, this offline-mode toast would have
            // been raised.
            Assert.DoesNotContain(AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage, phone.Toasts);
            foreach (var screen in new[] { online, offline })
            {
                Assert.Contains("Issue 2: Regional Anesthesia Today", screen);
                Assert.Contains("\"Opioid-Sparing Anesthesia\"", screen);
                // Only the start and end of the lecture's detail line are pinned; the field
                // between the two separators is left open.
                Assert.Contains("Anesthesiology | Priya Natarajan | ", screen);
                Assert.Contains("| AN3502-102", screen);
                Assert.Contains("\"Ultrasound-Guided Nerve Blocks\"", screen);
            }
        }

        [Fact]
        public void TickingTheAttestationUnlocksTheTestsAndTheServerKeepsIt()
        {
            // This member has not reviewed issue 2, so the attestation starts unticked and the
            // test answers stay locked.
            using var phone = OpenIssue("cdnew@example.com", "Cdnew#2024");
            phone.Tap("Pretest");
            // Tapping an answer before the attestation is ticked must leave every radio button
            // unchecked.
            phone.Tap("Phrenic nerve");
            string locked = phone.Screen();
            phone.Tap("Written Summary");
            // Once ticked, the box prints as disabled, so the attestation cannot be taken back
            // from the page.
            phone.Tap("chkAgree");
            string ticked = phone.Screen();
            phone.Tap("Pretest");
            phone.Tap("Phrenic nerve");
            string unlocked = phone.Screen();

            Assert.Contains("SfRadioButton [ ]", locked);
            Assert.DoesNotContain("SfRadioButton [x]", locked);
            Assert.Contains("#chkAgree \"I have reviewed the Written Summary and listened to the audio program of this issue.\" [x] (disabled)", ticked);
            Assert.Contains("SfRadioButton [x]", unlocked);
            Assert.Contains("#PreTestSubmitBtn \"SUBMIT\"", unlocked);
            Assert.DoesNotContain("#PreTestSubmitBtn \"SUBMIT\" (disabled)", unlocked);

            // Reopen rebuilds the issue page from a fresh load, so a ticked box there shows the
            // server kept the attestation.
            Reopen(phone);
            phone.Tap("Written Summary");
            Assert.Contains("[x] (disabled)", phone.Screen());
        }

        [Fact]
        public void TheWrittenSummaryOpensAndIsSavedSharedAndClosed()
        {
            using var phone = OpenIssue("cd@example.com", "Cdtest#2024");
            phone.Tap("Written Summary");
            phone.Tap("DOWNLOAD WRITTEN SUMMARY");
            Assert.True(phone.WaitFor("page PDFViewer"), phone.Screen());
            string viewer = phone.Screen();

            phone.Tap("Save");
            // Save reports the saved path as the last toast, after the fixed prefix that is cut
            // off below.
            string saved = phone.Toasts.Last();
            // The share button is found by the text in the application's "Share" resource, read on
            // the UI thread through Invoke.
            phone.Tap(phone.Invoke(() => (string)Xamarin.Forms.Application.Current.Resources["Share"]));
            // The arrow closes the viewer; the check on CDTestingIssuePage below confirms it lands
            // back on the issue.
            phone.Tap(WKIconCode.ArrowLeft);

            Assert.Contains("\"Written Summary\"", viewer);
            Assert.Contains("PDF document, 1 page(s)", viewer);
            Assert.StartsWith("The PDF has been saved to ", saved);
            string file = saved.Substring("The PDF has been saved to ".Length);
            Assert.EndsWith("Written Summary.pdf", file);
            // "%PDF" is the header every PDF file starts with, so the written file is a real PDF
            // rather than an empty or error body.
            Assert.StartsWith("%PDF", File.ReadAllText(file));
            // The device-action log records share requests as "share-file:" lines carrying the
            // file path.
            Assert.Contains(DeviceActions.Log, line => line.StartsWith("share-file:") && line.Contains("Written Summary.pdf"));
            Assert.Contains("page CDTestingIssuePage", phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void APretestIsAnsweredAndSubmittedAndShowsThePeersResponses()
        {
            using var phone = OpenIssue("cd@example.com", "Cdtest#2024");
            phone.Tap("Pretest");
            // The submit button stays disabled until an answer is picked.
            Assert.Contains("#PreTestSubmitBtn \"SUBMIT\" (disabled)", phone.Screen());

            phone.Tap("Phrenic nerve");
            phone.Tap("PreTestSubmitBtn");
            string screen = phone.Screen();

            // After submission the peer percentage replaces the form, so the submit button must be
            // gone.
            Assert.Contains("% of members answered this correctly.", screen);
            Assert.DoesNotContain("PreTestSubmitBtn", screen);
            Assert.Contains(TrackedEvents.Log, line => line.StartsWith("event: CDTesting_Pretest_Submitted"));
        }

        [Fact]
        public void APostTestIsSavedFailedRetakenAndPassedThenTheCRNAEvaluationOpens()
        {
            // The CRNA member's issue 2 is reviewed, so the post-test answers are open while the
            // evaluation still is not.
            using var phone = OpenIssue("cdcrna@example.com", "Cdcrna#2024");
            phone.Tap("Evaluation");
            // The evaluation is refused with this toast until the post-test is passed, and its
            // form is not shown.
            Assert.Contains(AppResource.CompletePosttestBeforeEvaluationMessage, phone.Toasts);
            Assert.DoesNotContain("EvaluationSubmitBtn", phone.Screen());

            phone.Tap("Posttest");
            phone.Tap("Femoral block");
            phone.Tap("PostTestSaveBtn");
            // Saving and then reopening checks that a saved answer is restored from the server
            // rather than kept on the page.
            Reopen(phone);
            phone.Tap("Posttest");
            Assert.Contains("[x]", Row(phone.Screen(), "B. Femoral block"));

            // With two questions, Femoral block is the wrong choice for the first and Phrenic
            // nerve palsy the right one for the second, giving 1 of 2, or 50%.
            phone.Tap("Phrenic nerve palsy");
            phone.Tap("PostTestSubmitBtn");
            string failed = phone.Screen();
            // After a failed submission, tapping another answer changes nothing; Femoral block
            // stays selected until RE-TAKE.
            phone.Tap("Interscalene block");
            Assert.Contains("[x]", Row(phone.Screen(), "B. Femoral block"));
            phone.Tap("RE-TAKE");
            // In the retake, the answer already right (Phrenic nerve palsy) stays checked and Foot
            // drop stays unchecked, while only the missed question takes the new Interscalene
            // choice.
            phone.Tap("Foot drop");
            phone.Tap("Interscalene block");
            string retake = phone.Screen();
            phone.Tap("PostTestSubmitBtn");
            // A pass opens MoreInformationPage as a modal with the score; closing it leaves the
            // evaluation showing.
            Assert.True(phone.WaitFor("page MoreInformationPage"), phone.Screen());
            string modal = phone.Screen();
            phone.Tap("btnClose");

            Assert.Contains("You scored 50% (1 of 2). Please review and try again.", failed);
            Assert.Contains("The correct answer is: Interscalene block", failed);
            Assert.Contains("#PostTestRetakeBtn \"RE-TAKE\"", failed);
            Assert.Contains("[x]", Row(retake, "A. Interscalene block"));
            Assert.Contains("[x]", Row(retake, "A. Phrenic nerve palsy"));
            Assert.Contains("[ ]", Row(retake, "B. Foot drop"));
            Assert.Contains("You scored 100% (2 of 2)", modal);
            string evaluation = phone.Screen();
            Assert.Contains("Mr. Evan Cole", evaluation);
            Assert.Contains("AANA ID: AANA-441122", evaluation);
            Assert.Contains("The content met the stated learning objectives.", evaluation);
            // The post-test section now reports the pass along with the credits the evaluation
            // will earn.
            phone.Tap("Posttest");
            Assert.Contains("You passed with 100% (2 of 2). Complete the evaluation to earn 2 CRNA credits.", phone.Screen());
        }

        [Fact]
        public void AnEvaluationIsAnsweredAndSubmitted()
        {
            using var phone = OpenIssue("cd@example.com", "Cdtest#2024");
            phone.Tap("Evaluation");
            phone.Tap("Strongly agree");
            phone.Tap("Excellent");
            phone.Tap("EvaluationSubmitBtn");
            string screen = phone.Screen();

            // After a successful submission the questions are replaced by the thank-you text, so
            // neither the button nor a question remains.
            Assert.Contains("Thanks, your comments have been successfully submitted.", screen);
            Assert.DoesNotContain("EvaluationSubmitBtn", screen);
            Assert.DoesNotContain("The content met the stated learning objectives.", screen);
            Assert.Contains(TrackedEvents.Log, line => line.StartsWith("event: CDTesting_Evaluation_Submitted"));
        }

        [Fact]
        public void OfflineTheServerSectionsSaySoAndLeavingTheIssuePausesTheAudio()
        {
            using var phone = OpenIssue("cd@example.com", "Cdtest#2024");
            // A 10-second silent file in the temp folder gives the player something that really
            // plays.
            string audio = Path.Combine(Path.GetTempPath(), "cdtesting-audio.wav");
            File.WriteAllBytes(audio, Wav(10));
            phone.Invoke(() => CrossMediaManager.Current.Play(audio));
            // The player must be playing before the issue is left, or the paused check below would
            // prove nothing.
            Assert.True(phone.Invoke(() => CrossMediaManager.Current.State) == MediaPlayerState.Playing);

            phone.Offline();
            // Each server-backed section tapped offline must raise the offline toast as the latest
            // toast.
            foreach (var section in new[] { "Pretest", "Posttest", "Evaluation" })
            {
                phone.Tap(section);
                Assert.Equal(AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage, phone.Toasts.Last());
            }
            string offline = phone.Screen();
            phone.Tap("Written Summary");
            string summary = phone.Screen();
            phone.Online();
            // Leaving the issue with the header arrow is what must pause the audio, checked below
            // together with the volume page.
            phone.Tap(WKIconCode.ArrowLeft);

            // None of the sections' content grids or question text may have opened while offline.
            Assert.DoesNotContain("#PreTestContentMainGrid", offline);
            Assert.DoesNotContain("#PostTestContentMainGrid", offline);
            Assert.DoesNotContain("#EvaluationContentMainGrid", offline);
            Assert.DoesNotContain("Which block suits shoulder surgery?", offline);
            // The written summary section still opens offline and offers its download.
            Assert.Contains("DOWNLOAD WRITTEN SUMMARY", summary);
            Assert.Equal(MediaPlayerState.Paused, phone.Invoke(() => CrossMediaManager.Current.State));
            Assert.Contains("page CDTestingVolumePage", phone.Screen());
            // Stops the process-wide player so its paused audio does not remain for later tests in
            // the collection.
            phone.Invoke(() => CrossMediaManager.Current.Stop());
        }

        [Fact]
        public void AnUnavailableIssueDoesNotOpenAndTheVolumePageWithNoVolumeListsNothing()
        {
            using var phone = OpenCDTesting("cd@example.com", "Cdtest#2024");
            phone.Tap("Volume 35");
            Assert.True(phone.WaitFor("Issue 1:Airway"), phone.Screen());
            // Record.Exception swallows anything Tap throws on the unavailable row; the test only
            // requires that the page did not change.
            Record.Exception(() => phone.Tap("Issue 1:Airway"));
            Assert.Contains("page CDTestingVolumePage", phone.Screen());

            // The route PreferencesViewModel's CDTestingPage_Clicked opens: the volume page with no volume.
            phone.Invoke(() => Shell.Current.GoToAsync("//Account"));
            // Pushed with no volume, the page must show a zero count, list no issues and track no
            // page view.
            phone.Invoke(() => Shell.Current.GoToAsync("CDTestingVolumePage"));
            string screen = phone.Screen();

            Assert.Contains("page CDTestingVolumePage", screen);
            Assert.Contains("\"0 issues\"", screen);
            Assert.DoesNotContain("Issue 2:Regional", screen);
            Assert.DoesNotContain(TrackedEvents.Log, line => line.Contains("CD Testing Volume Page"));
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void AnEvaluationWithNoAnswerIsNotSent()
        {
            using var phone = OpenIssue("cdnew@example.com", "Cdnew#2024");
            phone.Tap("Evaluation");
            phone.Tap("EvaluationSubmitBtn");
            string alert = phone.Screen();
            // Answer("Close") dismisses the alert that blocked the empty submission.
            phone.Answer("Close");

            Assert.Contains("You have to answer at least one question to submit the evaluation.", alert);
            Assert.Contains("#EvaluationSubmitBtn", phone.Screen());
            // No evaluation-submitted event for this member's user id may have been tracked.
            Assert.DoesNotContain(TrackedEvents.Log, line => line.StartsWith("event: CDTesting_Evaluation_Submitted") && line.Contains("UserId=1006"));
        }

        /// <summary>
        /// Signs in, opens the account page from the header's user icon and taps "CD Testing".
        /// </summary>
        Phone OpenCDTesting(string email, string password)
        {
            var phone = _app.SignIn(email, password);
            // "shell //main" shows sign-in has finished and the main shell is up before the
            // header's user icon is tapped.
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            phone.Tap(WKIconCode.User);
            phone.Tap("CD Testing");
            // Volume 35 appearing shows the volume list has loaded from the server.
            Assert.True(phone.WaitFor("Volume 35"), phone.Screen());
            return phone;
        }

        /// <summary>
        /// Opens issue 2 of volume AN-35 and waits for its tests to load.
        /// </summary>
        Phone OpenIssue(string email, string password)
        {
            var phone = OpenCDTesting(email, password);
            phone.Tap("Volume 35");
            // Issue titles are matched by prefix, so "Issue 2:Regional" finds the full title.
            Assert.True(phone.WaitFor("Issue 2:Regional"), phone.Screen());
            phone.Tap("Issue 2:Regional");
            Assert.True(phone.WaitFor("page CDTestingIssuePage"), phone.Screen());
            return phone;
        }

        /// <summary>
        /// Goes back from the issue to the volumes with the header's arrows and opens issue 2 again from a
        /// freshly loaded volume.
        /// </summary>
        static void Reopen(Phone phone)
        {
            // The first arrow leaves the issue for its volume and the second leaves the volume for
            // the volume list.
            phone.Tap(WKIconCode.ArrowLeft);
            phone.Tap(WKIconCode.ArrowLeft);
            phone.Tap("Volume 35");
            Assert.True(phone.WaitFor("Issue 2:Regional"), phone.Screen());
            phone.Tap("Issue 2:Regional");
            Assert.True(phone.WaitFor("page CDTestingIssuePage"), phone.Screen());
        }

        /// <summary>
        /// The printed answer row that shows <paramref name="answer"/>: its radio button line and label line.
        /// </summary>
        static string Row(string screen, string answer)
        {
            var lines = screen.Split('\n');
            // Finds the first line whose quoted text is exactly the answer label.
            int at = Array.FindIndex(lines, l => l.Contains("\"" + answer + "\""));
            return at < 2 ? "" : string.Join("\n", lines.Skip(at - 3).Take(4));
        }

        /// <summary>
        /// A silent 8 kHz mono 8-bit WAV of the given seconds.
        /// </summary>
        static byte[] Wav(int seconds)
        {
            // At 8000 one-byte samples a second, 10 seconds gives 80,000 data bytes.
            int data = 8000 * seconds;
            using var stream = new MemoryStream();
            using var w = new BinaryWriter(stream);
            // The RIFF size is 36 plus the data: "WAVE" (4) plus the fmt chunk (8 + 16) plus the
            // data chunk header (8). 16 is the fmt body size, then format 1 (PCM) and one channel.
            w.Write("RIFF".ToCharArray()); w.Write(36 + data); w.Write("WAVEfmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            // Sample rate 8000, byte rate 8000 (8000 × 1 channel × 1 byte), block align 1 and 8
            // bits per sample, then the data chunk's length.
            w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8); w.Write("data".ToCharArray()); w.Write(data);
            // Unsigned 8-bit PCM is silent at its midpoint, 128.
            w.Write(Enumerable.Repeat((byte)128, data).ToArray());
            return stream.ToArray();
        }
    }
}
